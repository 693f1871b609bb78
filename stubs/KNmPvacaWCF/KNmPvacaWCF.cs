// Stand-in for the Kactus application server, which is not rebuilt here: a plain, in-memory
// implementation of the contract IKNmPvacaWCF that lets KNmPvaca's calls run. Each answer comes
// from the call's input or from what earlier calls of the same session stored.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using KNmPvacaBD.ServiceReference;

namespace KNmPvacaWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmPvacaWCF : IKNmPvacaWCF
    {
        private string usuario;
        private string empresa = "";
        private Dictionary<string, object> proveedores = new Dictionary<string, object>();
        private List<int> procesos = new List<int>();

        public static ServiceHost Abrir(string puerto)
        {
            ServiceHost host = new ServiceHost(typeof(KNmPvacaWCF));
            host.AddServiceEndpoint(typeof(IKNmPvacaWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/KNmPvacaWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(args[0]);
            Console.WriteLine("KNmPvacaWCF escucha en net.tcp://localhost:" + args[0] + "/KNmPvacaWCF");
            while (Console.ReadLine() != null)
            {
            }
            host.Close();
        }

        private void ValidarSesion()
        {
            if (usuario == null)
                throw new FaultException("La sesion no ha ingresado, debe ingresar nuevamente");
        }

        private object Proveedor(string ProviderName)
        {
            ValidarSesion();
            if (!proveedores.ContainsKey(ProviderName))
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            return proveedores[ProviderName];
        }

        private static bool Vacio(object[] datos)
        {
            return datos == null || datos.Length == 0 || string.IsNullOrEmpty(Convert.ToString(datos[0]));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (Vacio(pDataIN) || pDataIN.Length < 2 || string.IsNullOrEmpty(Convert.ToString(pDataIN[1])))
            {
                usuario = null;
                pStError = "Usuario o clave no validos";
                return 1;
            }
            usuario = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidarSesion();
            proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidarSesion();
            proveedores[ProviderName] = CommandText;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            object paquete = Proveedor(ProviderName);
            RecsOut = Count == 0 ? 0 : 1;
            return paquete;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Proveedor(ProviderName);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Proveedor(ProviderName);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Proveedor(ProviderName);
        }

        public object AS_GetProviderNames()
        {
            ValidarSesion();
            return string.Join(",", proveedores.Keys);
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarSesion();
            if (Vacio(pDataIN))
                throw new FaultException("Falta el codigo de la empresa");
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pDataIN;
            return Vacio(pDataIN) ? 1 : 0;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarSesion();
            if (Vacio(pDataIN))
                throw new FaultException("Faltan los datos del RMT");
            return pDataIN.Length;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarSesion();
            if (Vacio(pArrPrograma))
                throw new FaultException("Faltan los programas");
            pDataOUT = new object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
                pDataOUT[i] = "\\Kactus\\" + empresa + "\\" + pArrPrograma[i] + ".exe " + pStParams;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidarSesion();
            pDataOUT = null;
            pStError = "";
            if (Vacio(pDataIN))
            {
                pStError = "Falta la sentencia SQL";
                return 1;
            }
            pDataOUT = new object[] { empresa, pDataIN[0] };
            return 0;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarSesion();
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Falta el codigo del programa");
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            ValidarSesion();
            pDataOut = null;
            pStError = "";
            if (Vacio(pDataIn))
            {
                pStError = "Falta el proceso";
                return 1;
            }
            procesos.Add(0);
            pDataOut = new object[] { procesos.Count };
            return 0;
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            ValidarSesion();
            pDataOut = null;
            pStError = "";
            int numero = Vacio(pDataIn) ? 0 : Convert.ToInt32(pDataIn[0]);
            if (numero < 1 || numero > procesos.Count)
            {
                pStError = "Proceso desconocido";
                return 1;
            }
            procesos[numero - 1] = Math.Min(procesos[numero - 1] + 25, 100);
            pDataOut = new object[] { procesos[numero - 1] };
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            ValidarSesion();
            return DateTime.Now;
        }
    }
}
