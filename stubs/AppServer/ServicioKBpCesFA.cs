// Plain stand-in for the application server's service: one instance per session, each answer
// computed from the call's input and the session's state. It runs no SQL and no real provider.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KBpCesFABD.ServiceReference;

namespace AppServer
{
    // Mono sends a FaultException's own text to the client only with IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServicioKBpCesFA : IKBpCesFAWCF
    {
        /// <summary>
        /// One packet per provider name, shared by every session.
        /// </summary>
        static readonly ConcurrentDictionary<string, object> paquetes = new ConcurrentDictionary<string, object>();

        string usuario;
        string empresa = "";
        readonly List<string> salidas = new List<string>();

        void ValidaIngreso()
        {
            if (usuario == null)
                throw new FaultException("Sesión sin ingreso: llame primero a ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usr = pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            string clave = pDataIN.Length > 1 ? Convert.ToString(pDataIN[1]) : "";
            pDataOUT = new object[0];
            if (usr == "" || clave == "")
            {
                pStError = "Usuario y contraseña son obligatorios";
                return 1;
            }
            usuario = usr;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidaIngreso();
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidaIngreso();
            pDataOUT = new object[] { usuario, empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidaIngreso();
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Código de programa vacío");
            salidas.Add(pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidaIngreso();
            pDataOUT = pArrPrograma.Select(p => (object)(pStTipUsua + "/" + pStCodUsua + "/" + p + "?" + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidaIngreso();
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidaIngreso();
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidaIngreso();
            paquetes[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidaIngreso();
            object paquete;
            RecsOut = paquetes.TryGetValue(ProviderName, out paquete) ? 1 : 0;
            return paquete;
        }

        public object AS_GetProviderNames()
        {
            ValidaIngreso();
            return string.Join(",", paquetes.Keys.OrderBy(n => n));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidaIngreso();
            OwnerData = ProviderName + ":" + OwnerData;
            return ProviderName;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidaIngreso();
            return ProviderName + ":" + string.Join(",", Data);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidaIngreso();
            return ProviderName + ":" + RequestType + ":" + Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidaIngreso();
            Params = ProviderName + ":" + CommandText;
        }
    }
}
