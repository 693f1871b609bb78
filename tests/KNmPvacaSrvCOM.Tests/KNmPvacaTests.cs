/*
 * Hosts the in-process server on a port the OS reports free and points one KNmPvaca at it. The
 * tests check return codes, out data and the COMException messages the client raises, also after
 * the host is aborted or restarted. xUnit builds a new instance for each test, so each test gets
 * its own host, client and server session, and Dispose aborts the host. Ingresar logs in where a
 * test needs a session. ReiniciarServidor drops every server session while the client stays as it
 * was.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmPvacaBD.Tests
{
    // Each test drives KNmPvaca, as a calling program does, against the application server's
    // stand-in hosted in this process on a free local port.
    public class KNmPvacaTests : IDisposable
    {
        private string puerto;
        private ServiceHost host;
        private KNmPvaca kactus = new KNmPvaca();
        private object datos;
        private string error;
        private object ownerData = null;
        /// <summary>
        /// Receives ErrorCount or RecsOut from the MIDAS calls.
        /// </summary>
        private int cuenta;

        public KNmPvacaTests()
        {
            // Port 0 makes the OS pick a free port, and the listener is stopped at once so the
            // service host can bind that number.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            host = KNmPvacaWCF.KNmPvacaWCF.Abrir(puerto);
            kactus.Set_Appserver("localhost", puerto);
        }

        public void Dispose()
        {
            // Abort closes the host at once, without waiting for open sessions to end.
            host.Abort();
        }

        private void Ingresar()
        {
            // The server accepts any non-empty user with a non-empty password, so this pair logs
            // in.
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "admin", "secreto" }, out datos, out error));
        }

        private void ReiniciarServidor()
        {
            // The service is per session, so a new host on the same port has no login even though
            // the client logged in before.
            host.Abort();
            host = KNmPvacaWCF.KNmPvacaWCF.Abrir(puerto);
        }

        [Fact]
        public void IngresoDevuelveLosDatosDelServidor()
        {
            Ingresar();
            // On a good login the server sends back the user name as the only item.
            Assert.Equal(new object[] { "admin" }, (object[])datos);
        }

        [Fact]
        public void IngresoRechazadoDevuelveCodigoYTexto()
        {
            // An empty password is refused with code 1 and the text in error, not with an
            // exception.
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "admin", "" }, out datos, out error));
            Assert.Equal("Usuario o clave no validos", error);
            host.Abort();
            // Once the host is gone, the client is expected to report the failure as code 1 too.
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "admin", "secreto" }, out datos, out error));
        }

        [Fact]
        public void LecturasMidas()
        {
            Ingresar();
            byte[] paquete = { 1, 2, 3 };
            kactus.AS_ApplyUpdates("Empleados", paquete, 0, out cuenta, ref ownerData);
            object parametros = new object[] { "p" };
            // Only one provider exists in this session, so the comma-joined list is just its name.
            Assert.Equal("Empleados", kactus.AS_GetProviderNames());
            Assert.Equal(paquete, kactus.AS_GetParams("Empleados", ref ownerData));
            // With Count -1 the server reports one record, and the array in parametros is expected
            // to come back as an empty string.
            Assert.Equal(paquete, kactus.AS_GetRecords("Empleados", -1, out cuenta, 0, null, ref parametros, ref ownerData));
            Assert.Equal(1, cuenta);
            Assert.Equal("", parametros);
            Assert.Equal(paquete, kactus.AS_RowRequest("Empleados", "fila", 0, ref ownerData));
            Assert.Equal(paquete, kactus.AS_DataRequest("Empleados", new object[] { "dato" }));
        }

        [Fact]
        public void LecturasMidasConDBNullOUnSoloValor()
        {
            Ingresar();
            kactus.AS_ApplyUpdates("Empleados", "paquete", 0, out cuenta, ref ownerData);
            object parametros = DBNull.Value;
            // DBNull.Value, and below a single value of 7, are accepted as parameters as well as
            // an array.
            Assert.Equal("paquete", kactus.AS_GetRecords("Empleados", -1, out cuenta, 0, "", ref parametros, ref ownerData));
            parametros = 7;
            Assert.Equal("paquete", kactus.AS_GetRecords("Empleados", 0, out cuenta, 0, "", ref parametros, ref ownerData));
            // Count 0 makes the server report zero records.
            Assert.Equal(0, cuenta);
            Assert.Equal("", parametros);
            Assert.Equal("paquete", kactus.AS_DataRequest("Empleados", DBNull.Value));
        }

        [Fact]
        public void ActualizacionesMidas()
        {
            Ingresar();
            // The server returns null, and the client is expected to pass it on as DBNull.Value.
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("Empleados", "paquete", 0, out cuenta, ref ownerData));
            Assert.Equal(0, cuenta);
            object parametros = "";
            kactus.AS_Execute("Consulta", "SELECT 1", ref parametros, ref ownerData);
            // AS_Execute stores the command text as the provider's packet, so AS_GetParams returns
            // it.
            Assert.Equal("SELECT 1", kactus.AS_GetParams("Consulta", ref ownerData));
        }

        [Fact]
        public void GenericEnviaDBNullComoCadenaVacia()
        {
            Ingresar();
            // DBNull.Value goes out as { "" }. The server echoes it back and counts it as empty,
            // so the code is 1.
            Assert.Equal(1, kactus.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, (object[])datos);
        }

        [Fact]
        public void FechaDelServidor()
        {
            Ingresar();
            // Server and test read the same clock, so a minute either way covers the round trip.
            Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void SalidasDelPrograma()
        {
            Ingresar();
            kactus.ActualizarSalidas("NMPVACA");
            // A FaultException from the server reaches the caller as a COMException with the same
            // message.
            Assert.Equal("Falta el codigo del programa", Assert.Throws<COMException>(() => kactus.ActualizarSalidas("")).Message);
        }

        [Fact]
        public void EmpresaRutasSQLyRMT()
        {
            Ingresar();
            kactus.AsignaEmpresa(new object[] { "EMP01" });
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            // The SQL answer is the company set above, followed by the statement.
            Assert.Equal(new object[] { "EMP01", "SELECT 1" }, (object[])datos);
            Assert.Equal(1, kactus.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("Falta la sentencia SQL", error);
            kactus.BuscarPathProgramaArreglo(new object[] { "NMPVACA" }, "-p", "A", "admin", out datos);
            // Built as \Kactus\ + company + \ + program + .exe, then a space and the parameters.
            Assert.Equal(new object[] { "\\Kactus\\EMP01\\NMPVACA.exe -p" }, (object[])datos);
            // GenerarRMT returns the number of items sent, here 2.
            Assert.Equal(2, kactus.GenerarRMT(new object[] { "2026", "12" }));
        }

        [Fact]
        public void ProcesoYProgreso()
        {
            Ingresar();
            Assert.Equal(0, kactus.Procesar(new object[] { "LIQUIDACION" }, out datos, out error));
            object[] proceso = (object[])datos;
            // Procesar returned { 1 }, the new process's number. Each Progreso adds 25 up to 100,
            // so the second call reads 50.
            kactus.Progreso(proceso, out datos, out error);
            Assert.Equal(0, kactus.Progreso(proceso, out datos, out error));
            Assert.Equal(new object[] { 50 }, (object[])datos);
            host.Abort();
            // With the host gone, Procesar is expected to return 1 rather than throw.
            Assert.Equal(1, kactus.Procesar(new object[] { "LIQUIDACION" }, out datos, out error));
        }

        [Fact]
        public void ReconexionIngresaDeNuevoYReintenta()
        {
            Ingresar();
            ReiniciarServidor();
            // After the restart, the call is expected to log in again with the saved credentials
            // and retry, so it returns 0.
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            ReiniciarServidor();
            // After a second restart the call is expected to fail with the message checked below
            // instead of recovering.
            COMException sinReconexion = Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
            Assert.Contains("El tiempo de inactividad ha sido superado", sinReconexion.Message);
        }

        [Fact]
        public void ReconexionConIngresoRechazado()
        {
            Ingresar();
            // This refused login logs the server session out. The expected error below is the
            // refusal text, so the login the client repeats after the restart uses these last
            // credentials.
            kactus.ProgramLogin(new object[] { "admin", "" }, out datos, out error);
            ReiniciarServidor();
            Assert.Equal("Usuario o clave no validos", Assert.Throws<COMException>(() => kactus.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error)).Message);
        }

        [Fact]
        public void FallaDelServidorLlegaComoCOMException()
        {
            Ingresar();
            object parametros = DBNull.Value;
            // Nothing was stored under Nadie in this session, so the server faults with that name
            // in the message.
            COMException falla = Assert.Throws<COMException>(() => kactus.AS_GetRecords("Nadie", -1, out cuenta, 0, "", ref parametros, ref ownerData));
            Assert.Equal("Proveedor desconocido: Nadie", falla.Message);
        }

        [Fact]
        public void DespuesDeDisposeLaLlamadaFalla()
        {
            Ingresar();
            kactus.Dispose();
            // After Dispose, calls are expected to raise COMException.
            Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
        }
    }
}
