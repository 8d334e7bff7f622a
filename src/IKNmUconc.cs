/*
 * Declares the COM-visible contract with a fixed interface GUID for the non-IAppServer operations.
 * KNmUconc implements it by forwarding each call over WCF, and COM clients receive untyped object
 * arrays and error text through the out parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmUconcBD
{
    [GuidAttribute("694C3B16-ADAE-4A29-B443-FC54378A204A")]
    [ComVisible(true)]
    public interface IKNmUconc
    {

        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

}
