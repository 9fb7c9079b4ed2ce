/*
 * Declares the operations a COM client reaches through the registered GUID. KBpCesFA implements
 * them by forwarding each one to a WCF channel, which Set_Appserver must build first.
 */
using System;
using System.Runtime.InteropServices;

namespace KBpCesFABD
{
    [ComVisible(true), Guid("98A7D063-CE59-4EDD-8391-C00D1102111C")]
    public interface IAppServerProxy
    {
        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// KBpCesFA returns 0 here, rather than throwing, when the transport fails or times out.
        /// </summary>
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
