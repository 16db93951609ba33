/*
 * Logs in to the application server named on the command line, selects company 01, stores a
 * package under provider Empleados and reads it back, runs an SQL statement and prints the server
 * date. A refused login returns exit code 1. The using block disposes the client on every path,
 * including when a call throws.
 */
namespace Example
{
    using KNmIfinaBD;
    using System;
    using System.Text;

    public static class Program
    {
        public static int Main(string[] args)
        {
            using (KNmIfina servidor = new KNmIfina())
            {
                // Three arguments are read: server, service and user. Fewer than three throw
                // IndexOutOfRangeException.
                servidor.Set_Appserver(args[0], args[1]);
                object datos;
                string error;
                if (servidor.ProgramLogin(new object[] { args[2] }, out datos, out error) != 0)
                {
                    Console.WriteLine("Login rechazado: " + error);
                    return 1;
                }
                Console.WriteLine("Login: " + ((object[])datos)[0]);
                servidor.AsignaEmpresa(new object[] { "01" });
                int errores;
                int registros;
                object owner = null;
                object parametros = DBNull.Value;
                // With KNmIfinaWCF.Servicio, AS_GetRecords returns whatever the last
                // AS_ApplyUpdates stored for the provider. The update must therefore come first,
                // and the read then prints "ana;01".
                servidor.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("ana;01"), -1, out errores, ref owner);
                byte[] paquete = (byte[])servidor.AS_GetRecords("Empleados", -1, out registros, 0, null, ref parametros, ref owner);
                Console.WriteLine("Paquete leído: " + Encoding.UTF8.GetString(paquete) + " (" + registros + " registro)");
                servidor.EjecutarSQL(new object[] { "SELECT * FROM EMPLEADOS" }, out datos, out error);
                Console.WriteLine("SQL: " + string.Join(" | ", (object[])datos));
                Console.WriteLine("Fecha del servidor: " + servidor.BuscarFechaServidor());
            }
            return 0;
        }
    }
}
