/*
 * Exposes a remote WCF service to COM clients. Each public method converts COM-style arguments
 * such as DBNull or untyped objects into the object[] shapes the service contract expects,
 * forwards the call over the channel in com, and turns failures into COMException. Set_Appserver
 * must run before any other member because it is the only place com is assigned, and ProgramLogin
 * records its input in g_data_in. Some methods react to a broken channel by calling
 * InicializaServer, which rebuilds the channel from g_host and g_port and replays the stored
 * login, then repeat the call once. Methods differ in which failures they retry.
 */
using KactusDiscovery;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
 
 

namespace KNmUconcBD
{
    /// <summary>
    /// The fixed Guid and ProgId identify the class in COM registration. AutoDual builds a class
    /// interface that exposes every public member, including the AS_ methods, to early-bound and
    /// late-bound callers.
    /// </summary>
    [Guid("E26301D8-B105-48BF-B3EE-9A41BD6C996F")]
    [ProgId("KNmUconcBD.KNmUconc")] 
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmUconc : IKNmUconc, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Proxy channel to the service. It is null until Set_Appserver runs, so a call made
        /// earlier throws NullReferenceException inside the try, and the general catch rethrows it
        /// as a COMException.
        /// </summary>
        private ServiceReference.IKNmUconcWCF com;
        /// <summary>
        /// Last input given to ProgramLogin. InicializaServer replays it to open a session on a
        /// fresh channel, which matters because the contract requires sessions.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Filled by the replayed login. When that login returns 1, this text becomes the
        /// COMException message.
        /// </summary>
        private string g_txtError;
        /// <summary>
        /// Kept with g_port so InicializaServer can rebuild the channel with the values the
        /// caller first supplied.
        /// </summary>
        private string g_host;
        private string g_port;
        /// <summary>
        /// Session-inactivity notice that replaces the real exception text when a timeout or
        /// communication failure is not retried.
        /// </summary>
        String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// COM activation needs a public parameterless constructor. No channel exists until
        /// Set_Appserver is called.
        /// </summary>
        public KNmUconc() { }

        /// <summary>
        /// Reconnects after a transport failure: a new channel from the stored host and port, then
        /// the stored login on it.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // ProgramLogin turns transport errors into a return of 0, so only a result of 1 stops
            // the recovery here. Any other value lets the caller repeat its request on the new
            // channel.
            int res = ProgramLogin(g_data_in, out g_data_out, out g_txtError);
            if (res == 1)
            {
                throw new COMException(g_txtError);
            }
        }

        /// <summary>
        /// Stores the endpoint so that InicializaServer can reuse it later.
        /// </summary>
        public void Set_Appserver(string host, string port) {
            g_host = host;
            g_port = port;
            // Closes or aborts the previous channel before building the new one.
            Dispose();
            com = new ServiceWrapper<ServiceReference.IKNmUconcWCF>(host, port).Channel;
        }
        
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #region System.IDisposable Members

        /// <summary>
        /// Releases the current channel without clearing com, so the field still points at the
        /// closed proxy until Set_Appserver replaces it.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted WCF channel throws, so a faulted channel is aborted instead.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
        #endregion

        /// <summary>
        /// Forwards the update and retries once after a communication failure or a timeout.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object res;
            // FaultException derives from CommunicationException, so its handler must come first.
            // Otherwise service-side faults would trigger a reconnect instead of reaching the
            // caller.
            try
            {
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reply is returned as DBNull.Value, which COM interop delivers as a Null
                // variant rather than an empty one.
                if (res == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return res;
                }
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Inicializamos el server
                InicializaServer();
                //Intentamos de nuevo
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // An exception thrown by the retry is not caught by the sibling handlers, so it
                // reaches the COM caller as the raw WCF exception.
                if (res == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return res;
                }
            }
            catch (TimeoutException)
            {
                //Inicializamos el server
                InicializaServer();
                //Intentamos de nuevo
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (res == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return res;
                }
            }
            catch (Exception e)
            {
                // The full type name is glued to the message with no separator. For example, an
                // ArgumentException reads "System.ArgumentException" followed directly by its
                // text.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Normalises the COM arguments, then fetches records, with one reconnect-and-retry for
        /// communication failures and timeouts.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // The contract needs object[] here. DBNull becomes {""}, a scalar 5 becomes {5}, and
            // an existing object[] passes unchanged.
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] paramsGetRecords;
            if (Params is object[])
            {
                paramsGetRecords = (object[])Params;
            }
            else
            {
                paramsGetRecords = new object[1] { Params };
            }
            object res;
            try
            {
                res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsGetRecords, ref OwnerData);
                // Params is reset to an empty string after every successful call, so the caller
                // never sees the array the service sends back through the ref parameter.
                Params = "";
                return res;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Inicializamos el server
                InicializaServer();
                //Intentamos de nuevo
                res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsGetRecords, ref OwnerData);
                Params = "";
                return res;
            }
            catch (TimeoutException)
            {
                //Inicializamos el server
                InicializaServer();
                //Intentamos de nuevo
                res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsGetRecords, ref OwnerData);
                Params = "";
                return res;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Retries once only on a communication failure. A timeout is reported with the inactivity
        /// notice.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] paramsArray;
            // Data must be DBNull or an object[]. The cast sits outside the try, so any other
            // value surfaces as InvalidCastException rather than COMException.
            if (!(Data is System.DBNull))
            {
                paramsArray = (object[])Data;
            }
            else
            {
                paramsArray = new object[1] { "" };
            }

            try
            {
                return com.AS_DataRequest(ProviderName, paramsArray);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Inicializamos el server
                InicializaServer();
                //Intentamos de nuevo
                return com.AS_DataRequest(ProviderName, paramsArray);
            }
            catch (TimeoutException e)
            {
                // The result is the type name plus the notice, for example
                // "System.TimeoutException" immediately followed by the Spanish text.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_DataRequest: reconnect and retry on a communication failure, the
        /// notice on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Inicializamos el server
                InicializaServer();
                //Intentamos de nuevo
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// OwnerData travels by reference both ways, so the service can hand data back to the
        /// caller through it. The retry reuses the value as the first attempt left it.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Inicializamos el server
                InicializaServer();
                //Intentamos de nuevo
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }

            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Row is forwarded untouched, and the retry and error handling match AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                //Inicializamos el server
                InicializaServer();
                //Intentamos de nuevo
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Never reconnects. A communication failure becomes a COMException carrying its own
        /// message, and a timeout carries the inactivity notice.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// Unlike the other members, this one reports transport failures as a return value of 0
        /// with the error text, so InicializaServer can call it without throwing.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the call, so even a failed attempt is what a later
                // reconnect replays.
                g_data_in = p_data_in;
                object[] data_out;
                // The cast sits inside the try. A non-array input ends up in the last catch and
                // becomes a COMException with only the message.
                int value = com.ProgramLogin((object[])p_data_in, out data_out, out p_txtError);
                p_data_out = data_out;
                return value;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // On transport failure p_data_out holds a boxed 0, not an array, so callers must
                // check the return value before reading it.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }
        /// <summary>
        /// Never reconnects. Every failure becomes a COMException.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] ArrIN;
            // DBNull is sent as {""}. Any other value must already be an object[], and because
            // this cast precedes the try, another type throws InvalidCastException directly.
            if (pDataIN is System.DBNull)
            {
                ArrIN = new object[1] { "" };
            }
            else
            {
                ArrIN = (object[])pDataIN;
            }

            try
            {
                object[] data_out;
                int value = com.Generic(ArrIN, out data_out);
                pDataOUT = data_out;
                return value;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// These handlers separate the type name from the text with two spaces, unlike the AS_
        /// methods.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
           { throw new COMException(e.GetType().FullName + "  " + Message); }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + "  " + Message); }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// No retry. Errors use the same two-space format as BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
           { throw new COMException(e.GetType().FullName + "  " + Message); }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + "  " + Message); }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] data_out;
                // pArrPrograma must be an object[]. A failed cast falls to the last catch and
                // becomes a COMException with the type name.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out data_out);
                pDataOUT = data_out;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
           { throw new COMException(e.GetType().FullName + "  " + Message); }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + "  " + Message); }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The integer result from the service is returned unchanged.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            { throw new COMException(e.GetType().FullName + "  " + Message); }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + "  " + Message); }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // The data is cast to object[] inside the try, and failures are wrapped exactly as
                // in GenerarRMT.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            { throw new COMException(e.GetType().FullName + "  " + Message); }
            catch (TimeoutException e)
            { throw new COMException(e.GetType().FullName + "  " + Message); }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Same one-time reconnect and retry as AS_ApplyUpdates.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] data_out;
                // pStError comes straight from the service. The out parameters are assigned only
                // when a call completes, because every failure path either rethrows or retries.
                int value = com.EjecutarSQL((object[])pDataIN, out data_out, out pStError);
                pDataOUT = data_out;
                return value;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
           {
                //Inicializamos el server
                InicializaServer();
                //Intentamos de nuevo
                object[] data_out;
                // If InicializaServer gets 1 from the replayed login, it throws a COMException
                // carrying the server's error text before this second attempt runs.
                int value = com.EjecutarSQL((object[])pDataIN, out data_out, out pStError);
                pDataOUT = data_out;
                return value;
            }
            catch (TimeoutException)
            {
                //Inicializamos el server
                InicializaServer();
                //Intentamos de nuevo
                object[] data_out;
                int value = com.EjecutarSQL((object[])pDataIN, out data_out, out pStError);
                pDataOUT = data_out;
                return value;
            }
            catch (Exception e)
            {
                // Other errors, including a failed cast of pDataIN, get the type name, two spaces
                // and the original message.
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
    }
}
