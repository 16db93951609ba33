/*
 * Runs the KNmIfina client against KNmIfinaWCF.Servicio hosted in the same process on port 18523,
 * and checks results, error codes and exceptions call by call. xUnit builds a new instance for
 * each test. Each test therefore opens its own host in the field initializer and points the client
 * at it in the constructor. Dispose closes the client, then the host, and restores the console.
 * Servicio keeps user, company and processes per session, which a host restart loses. Provider
 * packages live in a static dictionary and survive the restart, and the reconnection test relies
 * on that.
 */
namespace KNmIfinaBD.Tests
{
    using KNmIfinaBD;
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.Threading;
    using Xunit;

    public class KNmIfinaTest : IDisposable
    {
        private const int Puerto = 18523;
        /// <summary>
        /// Not readonly, because the reconnection test closes the host and reopens it on the same
        /// port.
        /// </summary>
        private ServiceHost host = KNmIfinaWCF.Servicio.Abrir(Puerto);
        private readonly KNmIfina kactus = new KNmIfina();
        private readonly TextWriter consola = Console.Out;

        public KNmIfinaTest()
        {
            this.kactus.Set_Appserver("localhost:" + Puerto, "KNmIfina");
        }

        public void Dispose()
        {
            this.kactus.Dispose();
            this.host.Close();
            // Undoes the redirection made by ServidorLento, so the server log of later tests goes
            // to the real console.
            Console.SetOut(this.consola);
        }

        /// <summary>
        /// Servicio logs every call through Console.WriteLine before doing its work. With this
        /// writer installed, each call except ProgramLogin is held for 1 s inside the server.
        /// </summary>
        private class Lento : StringWriter
        {
            public override void WriteLine(string linea)
            {
                base.WriteLine(linea);
                // Logins are not delayed, so any login the client sends is not itself held past
                // the 300 ms timeout.
                if (!linea.StartsWith("ProgramLogin"))
                {
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Reads the private channel field com by reflection and cuts its OperationTimeout to 300
        /// ms, then installs Lento. A server delay of 1 s then makes the call time out on the
        /// client. The returned writer keeps the server log, which the tests use to count calls.
        /// </summary>
        private StringWriter ServidorLento()
        {
            ((IContextChannel)typeof(KNmIfina).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.kactus)).OperationTimeout = TimeSpan.FromMilliseconds(300);
            Lento lento = new Lento();
            Console.SetOut(lento);
            return lento;
        }

        [Fact]
        public void ProgramLoginAceptaUsuarioYRechazaVacio()
        {
            object datos;
            string error;
            Assert.Equal(0, this.kactus.ProgramLogin(new object[] { "ana" }, out datos, out error));
            Assert.Equal(new object[] { "ana" }, datos);
            // An empty user name is refused with code 1 and the text "Usuario no válido".
            Assert.Equal(1, this.kactus.ProgramLogin(new object[] { "" }, out datos, out error));
            Assert.Equal("Usuario no válido", error);
        }

        private void Login()
        {
            object datos;
            string error;
            Assert.Equal(0, this.kactus.ProgramLogin(new object[] { "ana" }, out datos, out error));
        }

        [Fact]
        public void EjecutarSQLDevuelveSentenciaYEmpresa()
        {
            this.Login();
            this.kactus.AsignaEmpresa(new object[] { "01" });
            object datos;
            string error;
            Assert.Equal(0, this.kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            // The server echoes the statement together with the company set by AsignaEmpresa.
            Assert.Equal(new object[] { "SELECT 1", "01" }, datos);
            Assert.Equal(1, this.kactus.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("Sentencia vacía", error);
            StringWriter lento = this.ServidorLento();
            // The server is still sleeping in its log line when the 300 ms run out, and the test
            // expects the timeout to surface as COMException.
            Assert.Throws<COMException>(() => this.kactus.EjecutarSQL(new object[] { "DELETE FROM EMPLEADOS" }, out datos, out error));
            Assert.Equal(0, this.kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            // Exactly one logged DELETE line shows that the timed-out statement reached the server
            // once and was not resent. Splitting on '\n' can leave a trailing '\r', which
            // StartsWith ignores.
            Assert.Single(lento.ToString().Split('\n'), linea => linea.StartsWith("EjecutarSQL DELETE"));
        }

        [Fact]
        public void BuscarFechaServidorDaLaFechaDelServidor()
        {
            this.Login();
            DateTime antes = DateTime.Now;
            // Server and test read the same machine clock, so a margin of one second either side
            // is enough.
            Assert.InRange(this.kactus.BuscarFechaServidor(), antes.AddSeconds(-1), DateTime.Now.AddSeconds(1));
        }

        [Fact]
        public void ApplyUpdatesGuardaElPaqueteYGetRecordsLoLee()
        {
            this.Login();
            byte[] paquete = new byte[] { 1, 2, 3 };
            int errores;
            int registros;
            object owner = null;
            object parametros = DBNull.Value;
            // The server returns null here, and the test expects the client to hand it back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, this.kactus.AS_ApplyUpdates("Empleados", paquete, -1, out errores, ref owner));
            Assert.Equal(paquete, this.kactus.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal(1, registros);
            // The ref parameters go out as DBNull.Value and are expected back as an empty string.
            Assert.Equal("", parametros);
            Assert.Contains("Empleados", ((string)this.kactus.AS_GetProviderNames()).Split(','));
            StringWriter lento = this.ServidorLento();
            Assert.Throws<COMException>(() => this.kactus.AS_ApplyUpdates("Empleados", paquete, -1, out errores, ref owner));
            Assert.Equal(paquete, this.kactus.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref owner));
            // A single AS_ApplyUpdates line shows that the timed-out update was not sent a second
            // time.
            Assert.Single(lento.ToString().Split('\n'), linea => linea.StartsWith("AS_ApplyUpdates"));
        }

        [Fact]
        public void OtrasLlamadasDeProveedor()
        {
            this.Login();
            object parametros = null;
            object owner = null;
            // AS_Execute stores the command text as the provider's package, so AS_GetParams and
            // AS_RowRequest both return it.
            this.kactus.AS_Execute("Cargos", "UPDATE CARGOS", ref parametros, ref owner);
            Assert.Equal("UPDATE CARGOS", this.kactus.AS_GetParams("Cargos", ref owner));
            Assert.Equal("UPDATE CARGOS", this.kactus.AS_RowRequest("Cargos", "fila", 0, ref owner));
            Assert.Equal("x", this.kactus.AS_DataRequest("Cargos", new object[] { "x" }));
            // The server returns Data[0]. A DBNull.Value argument giving "" therefore means the
            // client sends it as a one-element array holding an empty string.
            Assert.Equal("", this.kactus.AS_DataRequest("Cargos", DBNull.Value));
        }

        [Fact]
        public void GenericDevuelveLosDatos()
        {
            this.Login();
            object datos;
            Assert.Equal(2, this.kactus.Generic(new object[] { "a", 7 }, out datos));
            Assert.Equal(new object[] { "a", 7 }, datos);
            // Generic returns the input's length and echoes it. So DBNull.Value arrives as a
            // one-element array holding "", the same as with AS_DataRequest.
            Assert.Equal(1, this.kactus.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, datos);
        }

        [Fact]
        public void ProgresoDeUnProceso()
        {
            this.Login();
            object datos;
            string error;
            // procesar records the name in the per-session set that progreso checks. An unrecorded
            // name such as cesantias gives code 1.
            Assert.Equal(0, this.kactus.procesar(new object[] { "nomina" }, out datos, out error));
            Assert.Equal(0, this.kactus.progreso(new object[] { "nomina" }, out datos, out error));
            Assert.Equal(new object[] { "nomina", 100 }, datos);
            Assert.Equal(1, this.kactus.progreso(new object[] { "cesantias" }, out datos, out error));
            Assert.Equal("Proceso no iniciado: cesantias", error);
        }

        [Fact]
        public void BuscarPathProgramaArregloDaLosProgramas()
        {
            this.Login();
            object datos;
            this.kactus.BuscarPathProgramaArreglo(new object[] { "nomina", "rmt" }, "", "A", "ana", out datos);
            // The server appends .exe to each program name and ignores the other arguments.
            Assert.Equal(new object[] { "nomina.exe", "rmt.exe" }, datos);
        }

        [Fact]
        public void GenerarRMTYActualizarSalidas()
        {
            this.Login();
            // ActualizarSalidas returns nothing, so the test only checks that it does not throw.
            Assert.Equal(2, this.kactus.GenerarRMT(new object[] { "a", "b" }));
            this.kactus.ActualizarSalidas("nomina");
        }

        [Fact]
        public void ReconectaYVuelveAEntrarCuandoSeCaeElEnlace()
        {
            this.Login();
            this.kactus.AsignaEmpresa(new object[] { "01" });
            int errores;
            object owner = null;
            // Kept in the server's static dictionary, so the package outlives the host restart
            // below.
            this.kactus.AS_ApplyUpdates("Sedes", new byte[] { 9 }, -1, out errores, ref owner);
            // A new session starts with no user, so the next provider call would fault with
            // "Sesión no iniciada". Its success means the client reconnected and logged in again.
            this.host.Close();
            this.host = KNmIfinaWCF.Servicio.Abrir(Puerto);
            int registros;
            object parametros = DBNull.Value;
            Assert.Equal(new byte[] { 9 }, this.kactus.AS_GetRecords("Sedes", -1, out registros, 0, null, ref parametros, ref owner));
            object datos;
            string error;
            Assert.Equal(0, this.kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            // After the next restart, the client repeats this refused empty login. The test
            // expects the server's "Usuario no válido" to come back as the COMException message.
            Assert.Equal(1, this.kactus.ProgramLogin(new object[] { "" }, out datos, out error));
            this.host.Close();
            this.host = KNmIfinaWCF.Servicio.Abrir(Puerto);
            COMException excepcion = Assert.Throws<COMException>(() => this.kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal("Usuario no válido", excepcion.Message);
        }

        [Fact]
        public void FallaDelServidorLlegaComoCOMException()
        {
            this.Login();
            int registros;
            object owner = null;
            object parametros = DBNull.Value;
            // The server's FaultException for an unknown provider is expected as a COMException
            // with the same message.
            COMException excepcion = Assert.Throws<COMException>(() => this.kactus.AS_GetRecords("Nada", -1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal("Proveedor desconocido: Nada", excepcion.Message);
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            this.Login();
            this.kactus.Dispose();
            // Once disposed, a call must fail with COMException.
            Assert.Throws<COMException>(() => this.kactus.BuscarFechaServidor());
            // Disposing an instance that never had Set_Appserver called must not throw.
            new KNmIfina().Dispose();
        }
    }
}
