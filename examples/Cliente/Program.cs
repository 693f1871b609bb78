// A Kactus client's part: arguments host, port, user, password.
using System;
using KNmPvacaBD;

namespace Cliente
{
    public class Program
    {
        /// <summary>
        /// Returns 1 when the login is refused and 0 once every call has been made.
        /// </summary>
        public static int Main(string[] args)
        {
            KNmPvaca kactus = new KNmPvaca();
            kactus.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // A result of 1 means the server refused the login, and error holds the reason.
            if (kactus.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) == 1)
            {
                Console.WriteLine(error);
                return 1;
            }
            Console.WriteLine("Fecha del servidor: " + kactus.BuscarFechaServidor());

            int errores, registros;
            object ownerData = null;
            // The tests expect the client to take DBNull.Value as "no parameters" and to give back
            // an empty string through this ref.
            object parametros = DBNull.Value;
            kactus.AS_ApplyUpdates("Empleados", "<DATAPACKET><ROW NOMBRE=\"Ana\"/></DATAPACKET>", 0, out errores, ref ownerData);
            Console.WriteLine("Paquete: " + kactus.AS_GetRecords("Empleados", -1, out registros, 0, "", ref parametros, ref ownerData));

            kactus.EjecutarSQL(new object[] { "SELECT COUNT(*) FROM EMPLEADOS" }, out datos, out error);
            // When the SQL call succeeds, datos holds an object[] whose items are joined for
            // display.
            Console.WriteLine("SQL: " + string.Join(" | ", (object[])datos));
            // The tests expect any call after Dispose to raise COMException.
            kactus.Dispose();
            return 0;
        }
    }
}
