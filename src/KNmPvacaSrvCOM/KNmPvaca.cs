/*
 * Exposes a COM object that forwards each call, whether an IAppServer provider call or an
 * IKNmPvaca business call, to a WCF channel that Set_Appserver builds from a server name and port.
 * Set_Appserver has to run first, because the forwarding methods use the channel it stores.
 * ProgramLogin saves its input so InicializaServer can later rebuild the channel and log in again
 * with the same data. WCF failures are turned into COMException. Some methods recover from a
 * communication or timeout failure by reconnecting and retrying once, while others return code 1
 * or throw with the inactivity message.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
using KactusDiscovery;
using KNmPvacaBD.ServiceReference;

namespace KNmPvacaBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("C23192D0-DE5A-45E7-A2BA-CF40383982ED")]
    [ProgId("KNmPvacaBD.KNmPvaca")]
    public class KNmPvaca : IKNmPvaca, IAppServer, IDisposable
    {
        /// <summary>
        /// Channel proxy to the WCF service, replaced on each Set_Appserver call. It is null until
        /// then, so a forwarding call made earlier fails inside its try, and the general catch
        /// reports it as a COMException.
        /// </summary>
        private ServiceReference.IKNmPvacaWCF com;
        /// <summary>
        /// Text added after the exception type name when a timeout, or in some methods a
        /// communication failure, is reported to the caller instead of retried.
        /// </summary>
        private string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Login input saved by ProgramLogin and replayed by InicializaServer; it stays null until
        /// the first ProgramLogin call.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// Receive the output and error text of the login replayed by InicializaServer.
        /// </summary>
        private Object g_data_out;
        private String g_Txterror;
        /// <summary>
        /// Server and port from the last Set_Appserver call, reused by InicializaServer to build a
        /// new channel.
        /// </summary>
        private String g_servidor;
        private String g_puerto;

        /// <summary>
        /// Leaves the channel unset, so Set_Appserver must be called before any other method.
        /// </summary>
        public KNmPvaca()
        {
        }
        /// <summary>
        /// Rebuilds the channel from the saved server and port and repeats the login with the saved
        /// input, so a retried call runs on a new logged-in session. A login result of 1 becomes a
        /// COMException carrying the login's error text. Because ProgramLogin also returns 1 on
        /// communication or timeout failures, an unreachable server ends the retry here.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }
        /// <summary>
        /// Stores the address for later reconnects and creates the channel through ServiceWrapper
        /// for the IKNmPvacaWCF contract.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            com = new ServiceWrapper<IKNmPvacaWCF>(pStServidor, pStPuerto).Channel;
        }

        /// <summary>
        /// Forwards a change delta to the server's provider. A communication or timeout failure
        /// triggers InicializaServer and one retry. Anything the reconnect or the retry throws is
        /// not caught again and reaches the caller as is.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object res;
            try
            {
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is returned as DBNull.Value, which COM interop marshals as a null
                // variant rather than an empty one.
                if (res == null)
                    return DBNull.Value;
                else
                    return res;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                // FaultException derives from CommunicationException and is caught by the earlier
                // clause, so only transport-level failures reach this reconnect.
                InicializaServer();
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (res == null)
                    return DBNull.Value;
                else
                    return res;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (res == null)
                    return DBNull.Value;
                else
                    return res;
            }
            catch (Exception ex)
            {
                // Other failures are reported as the exception's full type name followed directly
                // by its message, with no separator.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Fetches records from a provider. Params is normalized into the object[] that the WCF
        /// contract requires, and reconnect-and-retry covers communication and timeout failures as
        /// in AS_ApplyUpdates.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text is sent as an empty string.
            if (CommandText == null)
                CommandText = "";

            // A DBNull Params becomes an empty string, which the next step wraps, so the server
            // receives { "" }.
            if (Params is DBNull)
                Params = "";

            object[] oParams;
            // An array passes through unchanged; any other value is wrapped in a one-element
            // array, e.g. Params = 5 is sent as { 5 }.
            if (Params is object[] && !(Params is DBNull))
                oParams = (object[])Params;
            else
            {
                oParams = new object[1];
                oParams[0] = Params;
            }
            try
            {
                // Any changes the server makes to oParams through ref are not copied back; the
                // caller's Params is set to an empty string instead.
                object res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParams, ref OwnerData);
                Params = "";
                return res;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                object res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParams, ref OwnerData);
                Params = "";
                return res;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                object res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParams, ref OwnerData);
                Params = "";
                return res;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Sends a data request to a provider. Only a communication failure is retried; a timeout
        /// is reported with the inactivity message.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] oDatos;
            // A DBNull Data is sent as { "" }. Any other value is cast to object[] here, before
            // the try, so a non-array value escapes as an InvalidCastException rather than a
            // COMException.
            if (!(Data is DBNull))
                oDatos = (object[])Data;
            else
            {
                oDatos = new object[1];
                oDatos[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, oDatos);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, oDatos);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the server's provider names. A communication failure is retried once after
        /// reconnecting; a timeout is not.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Requests a provider's parameters, with the same error handling as AS_GetProviderNames.
        /// OwnerData is passed by ref so the server's value reaches the caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Sends a row request to a provider, with the same retry-on-communication-failure handling
        /// as AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Runs a provider command. Unlike the other provider calls, no failure is retried: a
        /// communication failure is rethrown with its own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.Message);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Logs in on the current channel and returns the server's code, which InicializaServer
        /// treats as failure when it is 1.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            object[] DatosIN, DatosOUT;
            int R;
            try
            {
                // The input is saved before the cast and the call, so InicializaServer replays it
                // even if this attempt fails.
                g_data_in = p_data_in;
                // A non-array input throws InvalidCastException here, which the general catch
                // reports with its message only.
                DatosIN = (object[])(p_data_in);
                R = com.ProgramLogin(DatosIN, out DatosOUT, out p_txtError);
                p_data_out = DatosOUT;
                return R;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                // Transport and timeout failures are returned as code 1 with the exception message
                // instead of being thrown. p_data_out gets 0 because every out parameter must be
                // assigned.
                p_data_out = 0;
                p_txtError = cex.Message;
                return 1;
            }
            catch (TimeoutException tex)
            {
                p_data_out = 0;
                p_txtError = tex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        /// <summary>
        /// Forwards a generic request without any retry; both communication and timeout failures
        /// are reported with the inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] oDatoIN, oDatoOUT;
            // A DBNull input is sent as { "" }. Any other value is cast outside the try, so a
            // non-array value escapes as an InvalidCastException.
            if (pDataIN is DBNull)
            {
                oDatoIN = new object[1];
                oDatoIN[0] = "";
            }
            else
                oDatoIN = (object[])pDataIN;
            try
            {
                int R = com.Generic(oDatoIN, out oDatoOUT);
                pDataOUT = oDatoOUT;
                return R;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Reads the server's date and time. Error mapping matches Generic, except that messages
        /// put two spaces between the type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the given program code to the server, with the same no-retry error mapping as
        /// BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);

            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the program array with the parameter and user strings and returns the server's
        /// output array. The cast is inside the try, so a non-array pArrPrograma becomes a
        /// COMException naming System.InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, String pStTipUsua, String pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] DatosIN, DatosOUT;
                DatosIN = (object[])pArrPrograma;
                com.BuscarPathProgramaArreglo(DatosIN, pStParams, pStTipUsua, pStCodUsua, out DatosOUT);
                pDataOUT = DatosOUT;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        /// <summary>
        /// Forwards the input array and returns the server's code, with the same no-retry error
        /// mapping as BuscarFechaServidor.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] oDatoIN = (object[])pDataIN;
                return com.GenerarRMT(oDatoIN);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the input array to the server, with the same error mapping as GenerarRMT.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] oDatoIN = (object[])pDataIN;
                com.AsignaEmpresa(oDatoIN);
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new System.Runtime.InteropServices.COMException(cex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException tex)
            {
                throw new System.Runtime.InteropServices.COMException(tex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards pDataIN and returns the server's code, output array and error text.
        /// Communication and timeout failures trigger InicializaServer and one retry, and errors
        /// from the retry reach the caller unwrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] oDataIN, oDataOUT;
            int iResultado;

            try
            {
                oDataIN = (object[])pDataIN;
                iResultado = com.EjecutarSQL(oDataIN, out oDataOUT, out pStError);
                pDataOUT = oDataOUT;
                return iResultado;
            }
            catch (FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                // oDataIN is assigned again because C# does not count the assignment inside the
                // try as definite in a catch block.
                oDataIN = (object[])pDataIN;
                iResultado = com.EjecutarSQL(oDataIN, out oDataOUT, out pStError);
                pDataOUT = oDataOUT;
                return iResultado;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                oDataIN = (object[])pDataIN;
                iResultado = com.EjecutarSQL(oDataIN, out oDataOUT, out pStError);
                pDataOUT = oDataOUT;
                return iResultado;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards pDataIn like EjecutarSQL, but communication and timeout failures are not
        /// retried. They return 1 with the exception message in pStError and pDataOut set to 0.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] DatoIN;
                object[] DatosOUT;
                DatoIN = (object[])pDataIn;
                int iResultado = com.Procesar(DatoIN, out DatosOUT, out pStError);
                pDataOut = DatosOUT;
                return iResultado;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                pDataOut = 0;
                pStError = cex.Message;
                return 1;
            }
            catch (TimeoutException tex)
            {
                pDataOut = 0;
                pStError = tex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards pDataIn and, like EjecutarSQL, reconnects and retries once after a
        /// communication or timeout failure. The cast is repeated in each catch for the same
        /// definite-assignment reason.
        /// </summary>
        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            object[] DatoIN;
            object[] DatosOUT;
            int iResultado;
            try
            {
                DatoIN = (object[])pDataIn;
                iResultado = com.Progreso(DatoIN, out DatosOUT, out pStError);
                pDataOut = DatosOUT;
                return iResultado;
            }
            catch (FaultException fex)
            {
                throw new COMException(fex.Message);
            }
            catch (CommunicationException cex)
            {
                InicializaServer();
                DatoIN = (object[])pDataIn;
                iResultado = com.Progreso(DatoIN, out DatosOUT, out pStError);
                pDataOut = DatosOUT;
                return iResultado;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                DatoIN = (object[])pDataIn;
                iResultado = com.Progreso(DatoIN, out DatosOUT, out pStError);
                pDataOut = DatosOUT;
                return iResultado;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Releases the channel: Close for an orderly shutdown, but Abort when it is faulted,
        /// because Close on a faulted WCF channel throws. The proxy is cast to IClientChannel to
        /// read its state.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }
    }
}
