// Stand-in for the Kactus application server (can't be had here): answers IKNmIfinaWCF from each call's input and what earlier calls stored.
namespace KNmIfinaWCF
{
    using KNmIfinaBD.ServiceReference;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servicio : IKNmIfinaWCF
    {
        private static readonly Dictionary<string, object> proveedores = new Dictionary<string, object>();
        private readonly HashSet<string> procesos = new HashSet<string>();
        private object usuario;
        private object empresa;

        public static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8523;
            Abrir(puerto);
            Console.WriteLine("KNmIfinaWCF en net.tcp://localhost:" + puerto + "/KNmIfina");
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(Servicio));
            host.AddServiceEndpoint(typeof(IKNmIfinaWCF), new NetTcpBinding(), "net.tcp://localhost:" + puerto + "/KNmIfina");
            host.Open();
            return host;
        }

        private static void Linea(string operacion, object argumento)
        {
            object[] arreglo = argumento as object[];
            Console.WriteLine(operacion + " " + (arreglo != null && arreglo.Length > 0 ? arreglo[0] : argumento));
        }

        private void Entra(string operacion, object argumento)
        {
            Linea(operacion, argumento);
            if (this.usuario == null)
            {
                throw new FaultException("Sesión no iniciada");
            }
        }

        private static object Paquete(string ProviderName)
        {
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName))
                {
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
                }
                return proveedores[ProviderName];
            }
        }

        private static void Guarda(string ProviderName, object paquete)
        {
            lock (proveedores)
            {
                proveedores[ProviderName] = paquete;
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Linea("ProgramLogin", pDataIN);
            pDataOUT = null;
            pStError = "";
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Usuario no válido";
                return 1;
            }
            this.usuario = pDataIN[0];
            pDataOUT = new object[] { this.usuario };
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.Entra("AsignaEmpresa", pDataIN);
            this.empresa = pDataIN[0];
        }

        public DateTime BuscarFechaServidor()
        {
            this.Entra("BuscarFechaServidor", null);
            return DateTime.Now;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.Entra("AS_ApplyUpdates", ProviderName);
            Guarda(ProviderName, Delta);
            ErrorCount = 0;
            return null;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.Entra("AS_Execute", ProviderName);
            Guarda(ProviderName, CommandText);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.Entra("AS_GetRecords", ProviderName);
            object paquete = Paquete(ProviderName);
            RecsOut = 1;
            return paquete;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.Entra("AS_GetParams", ProviderName);
            return Paquete(ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.Entra("AS_RowRequest", ProviderName);
            return Paquete(ProviderName);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.Entra("AS_DataRequest", ProviderName);
            return Data[0];
        }

        public object AS_GetProviderNames()
        {
            this.Entra("AS_GetProviderNames", null);
            lock (proveedores)
            {
                return string.Join(",", proveedores.Keys);
            }
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.Entra("EjecutarSQL", pDataIN);
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Sentencia vacía";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0], this.empresa };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.Entra("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            this.Entra("procesar", pDataIn);
            this.procesos.Add((string)pDataIn[0]);
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }

        public int progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            this.Entra("progreso", pDataIn);
            pDataOut = null;
            pStError = "";
            if (!this.procesos.Contains((string)pDataIn[0]))
            {
                pStError = "Proceso no iniciado: " + pDataIn[0];
                return 1;
            }
            pDataOut = new object[] { pDataIn[0], 100 };
            return 0;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.Entra("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.Entra("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                pDataOUT[i] = pArrPrograma[i] + ".exe";
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.Entra("ActualizarSalidas", pStCodProg);
        }
    }
}
