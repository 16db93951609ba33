/*
 * Adapts a session-based WCF service for COM clients. Each public method converts COM-style
 * arguments, such as DBNull or arrays passed as object, into the typed arrays the service contract
 * expects. It then calls the channel held in com and turns failures into COMException.
 * Set_Appserver must run first to open the channel, and ProgramLogin should follow, because its
 * input is kept and replayed by InicializaServer. On a CommunicationException several methods
 * reconnect through InicializaServer and retry the call once, while others only report the error.
 * Dispose closes or aborts the channel.
 */
namespace KNmIfinaBD
{
    using KactusDiscovery;
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;

    /// <summary>
    /// AutoDual exposes the class's own public members to COM as a dual interface, so late-bound
    /// clients can use the ProgId while early-bound clients use IKNmIfina or Midas.IAppServer.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), Guid("62616080-0C3B-4CBC-96A0-3F29AE0A6EA0"), ProgId("KNmIfinaBD.KNmIfina")]
    public class KNmIfina : Midas.IAppServer, IKNmIfina, IDisposable
    {
        /// <summary>
        /// Text appended to the exception type name when a timeout or lost connection is reported;
        /// it tells the user that the idle time was exceeded and asks them to sign in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// WCF channel created by Set_Appserver and replaced on each reconnect. It stays null until
        /// Set_Appserver is called, so earlier calls fail with a NullReferenceException, which the
        /// general catch blocks wrap in a COMException.
        /// </summary>
        private ServiceReference.IKNmIfinaWCF com;
        /// <summary>
        /// Login input saved by ProgramLogin, so that InicializaServer can log in again with the
        /// same data after reconnecting.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the output and error text of the login replayed in InicializaServer; the error
        /// text becomes the COMException message when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Server and service names saved by Set_Appserver and reused by InicializaServer to open a
        /// new channel.
        /// </summary>
        private string g_Servidor;
        private string g_Servicio;

        /// <summary>
        /// Forwards an update batch and returns DBNull.Value in place of a null result. A
        /// CommunicationException triggers one reconnect and retry, and a timeout reconnects but
        /// still throws. A FaultException passes on only the service's message.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object value;
            try
            {
                value = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (value == null)
                {
                    return DBNull.Value;
                }
                return value;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // The retry runs inside the catch block, so if it fails, its exception reaches the
                // COM caller unwrapped. ErrorCount and OwnerData come from this second call.
                this.InicializaServer();
                value = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (value == null)
                {
                    return DBNull.Value;
                }
                return value;
            }
            catch (TimeoutException exception3)
            {
                // Reconnecting here leaves a fresh channel for the caller's next call, but this
                // call still fails with the inactivity text.
                this.InicializaServer();
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        /// <summary>
        /// Sends a data request to the named provider. A lost connection is reconnected and retried
        /// once, while a timeout is only reported.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] DataE;
            // A DBNull Data becomes a one-element array holding an empty string, because the
            // contract takes object[]. Any other value must already be an object array, and this
            // cast runs before the try, so a wrong type surfaces as InvalidCastException rather
            // than COMException.
            if (!(Data is DBNull))
            {
                DataE = (object[])Data;
            }
            else
            {
                DataE = new object[] { "" };
            }
            try
            {
                return this.com.AS_DataRequest(ProviderName, DataE);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, DataE);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ methods, this one does not retry a CommunicationException; it
        /// reports the exception's own message rather than the inactivity text. Params and
        /// OwnerData carry back whatever the service returns through ref.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Returns the provider's parameters, with one reconnect and retry on a lost connection;
        /// OwnerData goes to the service by ref on both attempts.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        /// <summary>
        /// Lists provider names from the service, reconnecting and retrying once on a lost
        /// connection.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }

        /// <summary>
        /// Fetches records with the broadest recovery in the class: both a lost connection and a
        /// timeout reconnect and retry once.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // Params is normalised to object[] for the contract. DBNull first becomes an empty
            // string, and then any non-array value is wrapped, so DBNull gives {""} and 5 gives
            // {5}. An existing array is sent as is.
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] ParamsE;
            if (Params is object[])
            {
                ParamsE = (object[])Params;
            }
            else
            {
                ParamsE = new object[] { Params };
            }
            try
            {
                object value = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsE, ref OwnerData);
                // After the call, the caller's Params is reset to an empty string; the array the
                // service may have changed through ref is not handed back.
                Params = "";
                return value;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                object value = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsE, ref OwnerData);
                Params = "";
                return value;
            }
            catch (TimeoutException)
            {
                // This method retries a timeout just like a lost connection, whereas the other
                // methods only report a timeout.
                this.InicializaServer();
                object value = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsE, ref OwnerData);
                Params = "";
                return value;
            }
            catch (Exception exception2)
            {
                throw new COMException(exception2.GetType().FullName + exception2.Message);
            }
        }

        /// <summary>
        /// Requests a row operation, passing Row and RequestType unchanged, with one reconnect and
        /// retry on a lost connection.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (Exception exception3)
            {
                throw new COMException(exception3.GetType().FullName + exception3.Message);
            }
        }
        /// <summary>
        /// Returns the server's date and time without reconnecting. A lost connection or a timeout
        /// becomes a COMException holding the type name, two spaces and the inactivity text.
        /// </summary>
        public System.DateTime BuscarFechaServidor()
        {
			try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }
        /// <summary>
        /// Forwards a program code to the service and reports failures as BuscarFechaServidor does,
        /// without reconnecting.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }
		/// <summary>
		/// The program array is cast inside the try, so a non-array argument is reported as a
		/// COMException naming InvalidCastException. The object[] result is handed back widened to
		/// object for COM.
		/// </summary>
		public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pArrProgramaE = (object[])pArrPrograma;
                object[] pDataOUTE;

                this.com.BuscarPathProgramaArreglo(pArrProgramaE, pStParams, pStTipUsua, pStCodUsua, out pDataOUTE);
                pDataOUT = pDataOUTE;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }
        /// <summary>
        /// Returns the service's integer result for the given array. Nothing is retried, and a
        /// wrong argument type is reported as a COMException like any other failure.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
			try
            {
                object[] pDataINE = (object[])pDataIN;
                return this.com.GenerarRMT(pDataINE);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
		}
        /// <summary>
        /// Sends the company data array; as in GenerarRMT, the cast is inside the try and nothing
        /// is retried.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pDataINE = (object[])pDataIN;
                this.com.AsignaEmpresa(pDataINE);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }
        /// <summary>
        /// Runs an SQL request on the service and returns its result code, output array and error
        /// text. A lost connection reconnects and retries once, while a timeout reconnects so the
        /// next call has a fresh session and then throws.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {	
            try
            {
                object[] pDataINE = (object[])pDataIN;
                object[] pDataOUTE;
                int value = this.com.EjecutarSQL(pDataINE, out pDataOUTE, out pStError);
                pDataOUT = pDataOUTE;
                return value;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                // The retry repeats the cast and the call because the variables declared in the
                // try block are out of scope here.
                object[] pDataINE = (object[])pDataIN;
                object[] pDataOUTE;
                int value = this.com.EjecutarSQL(pDataINE, out pDataOUTE, out pStError);
                pDataOUT = pDataOUTE;
                return value;
            }
            catch (TimeoutException exception3)
            {
                this.InicializaServer();
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }
        /// <summary>
        /// Runs a processing request and returns the service's code, output array and error text;
        /// no failure leads to a reconnect.
        /// </summary>
        public int procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pDataInE = (object[])pDataIn;
                object[] pDataOutE;
                int value = this.com.procesar(pDataInE, out pDataOutE, out pStError);
                pDataOut = pDataOutE;
				return value;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }
        /// <summary>
        /// Follows the same pattern as procesar for the progress request: the cast is inside the
        /// try, outputs are copied back, and every failure becomes a COMException.
        /// </summary>
        public int progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pDataInE = (object[])pDataIn;
                object[] pDataOutE;
                int value = this.com.progreso(pDataInE, out pDataOutE, out pStError);
                pDataOut = pDataOutE;
				return value;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }
        /// <summary>
        /// A DBNull input becomes {""}, as in AS_DataRequest, and the cast runs before the try, so
        /// a non-array input throws InvalidCastException directly. Failures are not retried, and
        /// their messages join the type name and the text with no separator.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataINE;
            if (pDataIN is DBNull)
            {
                pDataINE = new object[] { "" };
            }
            else
            {
                pDataINE = (object[])pDataIN;
            }
            try
            {
                object[] pDataOUTE;
                int value = this.com.Generic(pDataINE, out pDataOUTE);
                pDataOUT = pDataOUTE;
                return value;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Logs in through the service. Unlike the other methods, a lost connection or timeout does
        /// not throw: the caller gets 0 as both result and output, with the exception message as
        /// error text.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is saved before the call, even if the login then fails, so
                // InicializaServer replays the most recent login input.
                this.g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int value = this.com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return value;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                p_data_out = 0;
                p_txtError = exception2.Message;
                return 0;
            }
            catch (TimeoutException exception3)
            {
                p_data_out = 0;
                p_txtError = exception3.Message;
                return 0;
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.Message);
            }
        }

        /// <summary>
        /// Opens a new channel to the given server and service and stores both names, so
        /// InicializaServer can reopen the channel; this must run before any other call.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStServicio)
        {
            this.g_Servidor = pStServidor;
            this.g_Servicio = pStServicio;
            ServiceWrapper<ServiceReference.IKNmIfinaWCF> wrapper = new ServiceWrapper<ServiceReference.IKNmIfinaWCF>(pStServidor, pStServicio);
            this.com = wrapper.Channel;
        }

        /// <summary>
        /// Reconnects by running Set_Appserver and ProgramLogin again with the saved values, so it
        /// depends on both having run before. A login result of 1 throws the login's error text. A
        /// lost connection or timeout during this login comes back from ProgramLogin as 0, so the
        /// caller's retry still goes ahead on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_Servidor, this.g_Servicio);
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                throw new COMException(this.g_Txterror);
            }
        }

        /// <summary>
        /// Releases the channel, if one was opened.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                // A faulted WCF channel has to be aborted, because Close on it throws; otherwise
                // Close ends the session normally.
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                }
                else
                {
                    ((IClientChannel)this.com).Close();
                }
            }
        }
    }
}
