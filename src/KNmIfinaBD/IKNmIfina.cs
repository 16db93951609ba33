/*
 * Declares the COM-visible contract, with a fixed interface GUID, through which COM clients reach
 * the application-server operations. KNmIfina implements it and forwards each call to a WCF
 * service.
 */
namespace KNmIfinaBD
{
    using System.Runtime.InteropServices;

    [ComVisible(true), Guid("9D2F5966-2711-496E-A504-0628DE38CD3B")]
    public interface IKNmIfina
    {
        void ActualizarSalidas(string pStCodProg);
        void AsignaEmpresa(object pDataIN);
        /// <summary>
        /// pArrPrograma is typed object so that COM can pass a variant, and the implementation
        /// casts it to object[].
        /// </summary>
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int GenerarRMT(object pDataIN);
        int Generic(object pDataIN, out object pDataOUT);
        int procesar(object pDataIn, out object pDataOut, out string pStError);
        int progreso(object pDataIn, out object pDataOut, out string pStError);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        void Set_Appserver(string pStServidor, string pStServicio);
    }
}
