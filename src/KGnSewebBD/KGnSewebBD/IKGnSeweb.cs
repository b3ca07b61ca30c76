/*
 * Declares the COM-visible contract that KGnSeweb implements by forwarding each call to a WCF
 * channel; clients call Set_Appserver first, because it creates that channel.
 */
using System;
using System.Runtime.InteropServices;

namespace KGnSewebBD
{
    [ComVisible(true)]
    [Guid("BE74CA41-EFAA-45CD-93F7-4C344FF6FBAF")]
    public interface IKGnSeweb
    {
        /// <summary>
        /// Also keeps server and port so a dropped connection can be rebuilt.
        /// </summary>
        void Set_Appserver(string pStServidor, string pStPuerto);
        /// <summary>
        /// Returns 1, with the message in p_txtError, when the connection fails or times out.
        /// </summary>
        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);

        int Generic(Object pDataIN, out Object pDataOUT);

        DateTime BuscarFechaServidor();

        void ActualizarSalidas(String pStCodProg);
        
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);

        int GenerarRMT(Object pDataIN);

        void AsignaEmpresa(Object pDataIN);

        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
    }
}
