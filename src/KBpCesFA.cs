/*
 * Exposes a WCF session channel to COM clients as a Midas IAppServer and an IAppServerProxy,
 * forwarding each call to the channel held in com. Set_Appserver builds that channel and saves the
 * address and service name. ProgramLogin saves its input, so InicializaServer can rebuild the
 * channel and log in again. Some methods use this to retry once after a transport error, while the
 * rest report the error. Variant arguments such as DBNull become the object[] the contract
 * expects, WCF errors are rethrown as COMException, and Dispose closes the channel.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KBpCesFABD.ServiceReference;

namespace KBpCesFABD
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("6CA0E440-CFFE-4292-9D51-4E0FB8926541"), ProgId("KBpCesFABD.KBpCesFA")]
    public class KBpCesFA : IAppServerProxy, Midas.IAppServer, IDisposable
    {
        #region Variables

        /// <summary>
        /// Session channel used by every call. It stays null until Set_Appserver runs, so an
        /// earlier call fails with a NullReferenceException that the method's general catch
        /// rethrows as a COMException.
        /// </summary>
        IKBpCesFAWCF com;
        /// <summary>
        /// Session-expired text appended to the exception type name when a transport error or
        /// timeout is reported instead of retried. For example, System.TimeoutException is followed
        /// directly by this text, with two spaces between from BuscarFechaServidor onward.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Login input saved by ProgramLogin and replayed by InicializaServer. The next two fields
        /// receive that replay's outputs and are overwritten on each reconnect.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Address and service name saved by Set_Appserver so InicializaServer can build an
        /// equivalent channel.
        /// </summary>
        private string g_direccionServidor;
        private string g_nombreServicio;
        #endregion
        #region Métodos
        /// <summary>
        /// COM activation through the ProgId needs a public parameterless constructor. No channel
        /// exists until Set_Appserver is called.
        /// </summary>
        public KBpCesFA() { }

        /// <summary>
        /// Rebuilds the channel and logs in again with the saved data. The old channel is aborted
        /// once the new one replaces it. A login result of 1 is raised as a COMException carrying the
        /// server's error text.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_direccionServidor, g_nombreServicio);
            // ProgramLogin returns 0 rather than 1 when the login call itself hits a transport
            // error or timeout. That case does not throw here, and the caller's retry runs on the
            // new channel.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            g_direccionServidor = valueA;
            g_nombreServicio = valueB;

            // Replaces any previous channel, which is then aborted. Callers must run this before any other member.
            IKBpCesFAWCF anterior = com;
            com = new KactusDiscovery.ServiceWrapper<IKBpCesFAWCF>(valueA, valueB).Channel;
            if (anterior != null)
                ((IClientChannel)anterior).Abort();
        }

        #endregion

        #region Métodos Midas



        /// <summary>
        /// Retries once after InicializaServer on both CommunicationException and TimeoutException.
        /// A null result from either attempt becomes DBNull.Value, so COM receives a Null variant
        /// rather than an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object ret;
            // FaultException derives from CommunicationException, so its catch must stay first;
            // otherwise a server-side fault would trigger a reconnect and retry. An exception
            // thrown by the retry inside a catch is not caught again and reaches the caller as is.
            try
            {
                ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (ret == null)
                    return DBNull.Value;

                return ret;

            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException) { InicializaServer(); ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); if (ret == null) return DBNull.Value; return ret; }
            catch (TimeoutException) { InicializaServer(); ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); if (ret == null) return DBNull.Value; return ret; }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + oE.Message); }
        }
        
		/// <summary>
		/// Normalises COM arguments before the call: a null CommandText becomes an empty string and
		/// Params becomes an object[]. After a successful call Params is reset to an empty string,
		/// so the server's updated tmp_Params is not handed back.
		/// </summary>
		public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if(CommandText== null)
            CommandText="";
            
            // A DBNull Params is replaced by an empty string, which the next step wraps as a
            // one-element array.
            if (Params is DBNull)
           {
                Params = "";
                
            }
            object[] tmp_Params;
            // An existing object[] is passed as is; any other value is wrapped, e.g. Params = 5
            // gives tmp_Params = [5].
            if (Params is object[] && !(Params is DBNull))
                tmp_Params = (object[])Params;
            else
            {
                tmp_Params = new object[1];
                tmp_Params[0] = Params;
            }

            object ret;
            try
            {
                ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tmp_Params, ref OwnerData); 
                Params = "";
                return ret;
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException) { InicializaServer(); ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tmp_Params, ref OwnerData); Params = ""; return ret; }
            catch (TimeoutException) { InicializaServer(); ret = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tmp_Params, ref OwnerData); Params = ""; return ret; }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + oE.Message); }
        }

        /// <summary>
        /// Data must be DBNull, which is sent as a one-element array holding an empty string, or an
        /// object[]. Any other value throws InvalidCastException here, outside the try, so it is
        /// not converted to COMException. Only a CommunicationException is retried; a timeout is
        /// reported with the session-expired text.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {

            object[] tmp_Data;
            if (!(Data is DBNull))
                tmp_Data = (object[])Data;
            else
            { tmp_Data = new object[1]; tmp_Data[0] = ""; }

            try
            {
                return com.AS_DataRequest(ProviderName, tmp_Data);
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException) { InicializaServer(); return com.AS_DataRequest(ProviderName, tmp_Data); }
            catch (TimeoutException oT) { throw new COMException(oT.GetType().FullName + Message); }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + oE.Message); }
        }

        /// <summary>
        /// Same error handling as AS_DataRequest: reconnect and retry once on
        /// CommunicationException, and report a timeout as the type name followed by the
        /// session-expired text.
        /// </summary>
        public object AS_GetProviderNames()
        {

            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException) { InicializaServer(); return com.AS_GetProviderNames(); }
            catch (TimeoutException oT) { throw new COMException(oT.GetType().FullName + Message); }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + oE.Message); }
             
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException) { InicializaServer(); return com.AS_GetParams(ProviderName, ref OwnerData); }
            catch (TimeoutException oT) { throw new COMException(oT.GetType().FullName + Message); }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + oE.Message); }
            

        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException) { InicializaServer(); return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (TimeoutException oT) { throw new COMException(oT.GetType().FullName + Message); }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + oE.Message); }

        }

        /// <summary>
        /// Never retries. A CommunicationException is rethrown with its own message, while a
        /// timeout gets the type name plus the session-expired text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException oC) { throw new COMException(oC.Message); }
            catch (TimeoutException oT) { throw new COMException(oT.GetType().FullName + Message); }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + oE.Message); }

        }
        #endregion

        #region Métodos CesCFABD
        /// <summary>
        /// p_data_in is saved before the call, so even a failed login leaves it for
        /// InicializaServer to replay. A transport error or timeout is not thrown: the method
        /// returns 0, sets p_data_out to the boxed integer 0 and puts the exception message in
        /// p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] pDataOUT;

                // p_data_in must be an object[]. A failed cast lands in the general catch, which
                // rethrows only the message, without the type name.
                int retorno = com.ProgramLogin((object[])p_data_in, out pDataOUT, out p_txtError);

                p_data_out = pDataOUT;

                return retorno;
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException ex) { p_data_out = 0; p_txtError = ex.Message; return 0; }
            catch (TimeoutException ex) { p_data_out = 0; p_txtError = ex.Message; return 0; }
            catch (Exception oE) { throw new COMException(oE.Message); }
            
        }

        /// <summary>
        /// A DBNull input becomes a one-element array holding an empty string, and any other
        /// non-array value fails the cast outside the try. Transport errors and timeouts are not
        /// retried but reported as type name plus session-expired text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] tmp_pDataIN;
            if (pDataIN is DBNull)
            { tmp_pDataIN = new object[1]; tmp_pDataIN[0] = ""; }
            else
                tmp_pDataIN = (object[])pDataIN;
            try
            {
                object[] tmp_PDataOUT;
                int retorno = com.Generic(tmp_pDataIN, out tmp_PDataOUT);
                pDataOUT = tmp_PDataOUT;
                return retorno;
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName+Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + oE.Message); }
        }

        /// <summary>
        /// From here on, messages separate the type name from the text with two spaces, and only
        /// EjecutarSQL retries.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException oC) { throw new COMException(oC.GetType().FullName+"  "+Message); }
            catch (TimeoutException oT) { throw new COMException(oT.GetType().FullName + "  " + Message); }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + "  " + oE.Message); }
            
            
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException oC) { throw new COMException(oC.GetType().FullName + "  " + Message); }
            catch (TimeoutException oT) { throw new COMException(oT.GetType().FullName + "  " + Message); }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + "  " + oE.Message); }
            
        }

        /// <summary>
        /// The cast of pArrPrograma sits inside the try, so a non-array argument is reported as a
        /// COMException starting with System.InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pTmpOUT;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pTmpOUT);
                pDataOUT = pTmpOUT;
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException oC) { throw new COMException(oC.GetType().FullName + "  " + Message); }
            catch (TimeoutException oT) { throw new COMException(oT.GetType().FullName + "  " + Message); }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + "  " + oE.Message); }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException oC) { throw new COMException(oC.GetType().FullName + "  " + Message); }
            catch (TimeoutException oT) { throw new COMException(oT.GetType().FullName + "  " + Message); }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + "  " + oE.Message); }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException oC) { throw new COMException(oC.GetType().FullName + "  " + Message); }
            catch (TimeoutException oT) { throw new COMException(oT.GetType().FullName + "  " + Message); }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + "  " + oE.Message); }
        }


        /// <summary>
        /// Like AS_ApplyUpdates, retries once on both CommunicationException and TimeoutException.
        /// It repeats the cast and call on the rebuilt channel and copies the new tmp_sal into
        /// pDataOUT.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] tmp_sal;
                int rt = com.EjecutarSQL((object[])pDataIN, out tmp_sal, out pStError);
                pDataOUT =tmp_sal;
                return rt;
            }
            catch (FaultException oF) { throw new COMException(oF.Message); }
            catch (CommunicationException) { InicializaServer(); object[] tmp_sal; int rt = com.EjecutarSQL((object[])pDataIN, out tmp_sal, out pStError); pDataOUT = tmp_sal; return rt; }
            catch (TimeoutException) { InicializaServer(); object[] tmp_sal; int rt = com.EjecutarSQL((object[])pDataIN, out tmp_sal, out pStError); pDataOUT = tmp_sal; return rt; }
            catch (Exception oE) { throw new COMException(oE.GetType().FullName + "  " + oE.Message); }
        }
        #endregion

        private void OnChannelFaulted(object sender, EventArgs e) { }

        /// <summary>
        /// A faulted WCF channel is aborted because Close on it throws; otherwise Close lets the
        /// session end gracefully.
        /// </summary>
        public void Dispose() 
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }

    }
}
