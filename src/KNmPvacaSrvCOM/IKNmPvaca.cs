/*
 * Declares the COM-visible business interface, fixed by its GUID, that KNmPvaca implements next to
 * IAppServer. Its arrays cross COM as plain object values, which KNmPvaca casts to object[] before
 * calling the WCF contract. Several methods report failure through an int result and an error
 * string.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPvacaBD
{
    [ComVisible(true)]
    [Guid("D8830C22-40F3-4416-B4C3-2878504A7A19")]
    public interface IKNmPvaca
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);
    }
}
