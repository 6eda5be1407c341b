/*
 * Exposes a WCF service contract to COM clients: the KEdRjeas class holds one session channel,
 * forwards each COM call to the service operation of the same name, and turns loose COM arguments
 * such as DBNull or boxed arrays into the object arrays the contract expects. Set_Appserver has to
 * run first, since the channel field starts null; it closes any earlier channel and opens a new
 * one. ProgramLogin stores its input so that InicializaServer can later rebuild the channel from
 * the stored host and port and log in again. Some methods react to a lost connection or timeout by
 * calling InicializaServer and repeating the service call once; other caught exceptions are
 * rethrown as COMException, except in ProgramLogin, which reports connection failures through its
 * return value.
 */
namespace KEdRjeasBD
{
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using KactusDiscovery;
    using Midas;

    //
    // SOAP server interface description
    //
    [ComVisible(true), Guid("5DE4583B-1A01-4774-A3C1-9818B01D01EF")]
    public interface IKEdRjeas
    {
        // servidor de aplicaciones tradicional SimpleObjectBroker
        void Set_Appserver(string host, string port);

        /// <summary>
        /// Login returns 1 on a rejected login or a lost server. The error text comes back in
        /// p_txtError.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        /// <summary>
        /// Forwarded, like the methods after it, to the service operation of the same name on the
        /// channel opened by Set_Appserver, with object parameters cast to object arrays on the
        /// way.
        /// </summary>
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        /// <summary>
        /// Unlike most calls, a lost connection or timeout here leads to a reconnect, a new login
        /// and one rerun of the statement.
        /// </summary>
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

    // cliente SOAP que implementa el servidor de aplicaciones
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual), ProgId("KEdRjeasBD.KEdRjeas")]
    [Guid("58B9570A-D241-445A-9A08-7CD800F4103A")]
    public class KEdRjeas : IKEdRjeas, IAppServer, IDisposable
    {
        /// <summary>
        /// Input of the latest ProgramLogin call; InicializaServer sends it again to open a new
        /// session after a reconnect.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Receive the output and error text of the automatic re-login in InicializaServer;
        /// g_Txterror becomes the COMException message when that login returns 1.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Host and port of the last Set_Appserver call, reused by InicializaServer to build a
        /// replacement channel.
        /// </summary>
        string g_host;
        string g_port;
        /// <summary>
        /// Inactivity text sent to the COM caller after the exception's type name, when a call
        /// fails by timeout or, in several methods, by a lost connection that is not retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Session channel to the service; it stays null until Set_Appserver runs, so a service
        /// call made earlier throws a NullReferenceException inside its try block and leaves as a
        /// COMException.
        /// </summary>
        private ServiceReference.IKEdRjeasWCF com = null;

        /// <summary>
        /// Opens no channel; the COM caller sets the server through Set_Appserver and then logs in.
        /// </summary>
        public KEdRjeas()
        {
        }

        /// <summary>
        /// Rebuilds the session after a failed call: a new channel to the stored host and port,
        /// then a login with the stored input. The calling catch clause repeats its service call
        /// right after this returns, on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // A return of 1 is the only value treated as a failed login. A communication failure
            // or timeout inside ProgramLogin returns 1 too, so the caller's retry does not go
            // ahead on a channel without a session.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                // The COMException leaves the catch clause that called InicializaServer, so that
                // clause never reaches its retry.
                throw (new System.Runtime.InteropServices.COMException(g_Txterror));
            }
        }


        public void Set_Appserver(string host, string port)
        {
            // Stored before the channel is built, so a later reconnect targets the same server.
            g_host = host;
            g_port = port;
            // Each call closes the channel held so far and starts a new session on a new one.
            Dispose();
            // Only the wrapper's Channel is kept; the new channel starts a fresh session, which is
            // why InicializaServer calls ProgramLogin right after this.
            com = new ServiceWrapper<ServiceReference.IKEdRjeasWCF>(host, port).Channel;
        }


        /// <summary>
        /// Forwards a delta to the service and maps a null result to DBNull.Value, so the COM
        /// caller receives a null variant rather than an empty one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {

                object AS_ApplyUpdates = com.AS_ApplyUpdates(
                    ProviderName,
                    Delta,
                    MaxErrors,
                    out ErrorCount,
                    ref OwnerData);

                return (AS_ApplyUpdates == null) ? System.DBNull.Value : AS_ApplyUpdates;
            }
            catch (System.ServiceModel.FaultException e)
            {
                // FaultException derives from CommunicationException, so this clause must come
                // first; otherwise a fault raised by the server would trigger a reconnect and a
                // repeated update.
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException)
            {
                // Reconnects, logs in again and sends the same delta once more; ErrorCount and
                // OwnerData then come from the second call. An exception from the retry is not
                // caught by the sibling clauses and reaches the caller unconverted.
                InicializaServer();
                object AS_ApplyUpdates = com.AS_ApplyUpdates(
                    ProviderName,
                    Delta,
                    MaxErrors,
                    out ErrorCount,
                    ref OwnerData);
                return (AS_ApplyUpdates == null) ? System.DBNull.Value : AS_ApplyUpdates;
            }
            catch (TimeoutException)
            {
                // A timeout is treated like a lost connection here, unlike AS_DataRequest,
                // AS_GetProviderNames, AS_GetParams and AS_RowRequest, which throw the inactivity
                // message on timeout.
                InicializaServer();
                object AS_ApplyUpdates = com.AS_ApplyUpdates(
                    ProviderName,
                    Delta,
                    MaxErrors,
                    out ErrorCount,
                    ref OwnerData);
                return (AS_ApplyUpdates == null) ? System.DBNull.Value : AS_ApplyUpdates;
            }

            catch (Exception e)
            {
                // The full type name is joined to the message with no separator, e.g.
                // System.InvalidCastException followed directly by its message text.
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message));
            }
        }

        /// <summary>
        /// Fetches records for a provider; Params is normalized to an object array before the call
        /// and reset to an empty string afterwards, so no parameter values flow back to the COM
        /// caller.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            // DBNull becomes an empty string, which the next step wraps, so the service receives
            // {""}.
            if (Params is DBNull)
                Params = "";

            object[] pData;

            // Examples: an object array {1, "a"} is passed as is; a single value 7 becomes {7};
            // DBNull, already replaced by "", becomes {""}.
            if (Params is Object[] && !(Params is DBNull))
                pData = (Object[])Params;
            else
            {
                pData = new Object[1];
                pData[0] = Params;
            }

            try
            {
                object AS_GetRecords = com.AS_GetRecords(
                    ProviderName,
                    Count,
                    out RecsOut,
                    Options,
                    CommandText,
                    ref pData,
                    ref OwnerData);

                // Whatever the service wrote back into pData is dropped; the caller's Params ends
                // as an empty string.
                Params = "";
                return AS_GetRecords;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException)
            {
                // One reconnect and retry with the same normalized pData; failures of the retry
                // pass through uncaught.
                InicializaServer();
                object AS_GetRecords = com.AS_GetRecords(
                    ProviderName,
                    Count,
                    out RecsOut,
                    Options,
                    CommandText,
                    ref pData,
                    ref OwnerData);
                Params = "";
                return AS_GetRecords;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object AS_GetRecords = com.AS_GetRecords(
                    ProviderName,
                    Count,
                    out RecsOut,
                    Options,
                    CommandText,
                    ref pData,
                    ref OwnerData);
                Params = "";
                return AS_GetRecords;
            }

            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message));
            }
        }

        public object AS_DataRequest(string ProviderName,
                                     object Data)
        {
            object[] pData;

            // Data must be DBNull or an object array; the cast runs before the try block, so any
            // other value reaches the caller as an InvalidCastException rather than a
            // COMException.
            if (!(Data is DBNull))
                pData = (Object[])Data;
            else
            {
                // DBNull is sent as the single-element array {""}.
                pData = new Object[1];
                pData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(
                    ProviderName,
                    pData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException)
            {
                // Retries once after a lost connection; a timeout, handled next, is not retried.
                InicializaServer();
                return com.AS_DataRequest(
                    ProviderName,
                    pData);
            }
            catch (TimeoutException timeout)
            {
                // The caller sees the timeout's type name joined directly to the inactivity
                // message, not the original exception text.
                throw (new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message));
            }

            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message));
            }
        }

        /// <summary>
        /// Same pattern as AS_DataRequest: one retry after a lost connection, and a timeout
        /// reported as inactivity.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException timeout)
            {
                throw (new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message));
            }

            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message));
            }
        }

        /// <summary>
        /// OwnerData travels by reference to the service and back, on the first call and again on
        /// the retry.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName,
                                        ref OwnerData);
            }

            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName,
                                        ref OwnerData);
            }
            catch (TimeoutException timeout)
            {
                throw (new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message));
            }

            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message));
            }
        }

        /// <summary>
        /// Row is passed as received, with no DBNull or array conversion, unlike Data in
        /// AS_DataRequest.
        /// </summary>
        public object AS_RowRequest(string ProviderName,
                                    object Row,
                                    int RequestType,
                                    ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName,
                                         Row,
                                         RequestType,
                                         ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName,
                                         Row,
                                         RequestType,
                                         ref OwnerData);
            }
            catch (TimeoutException timeout)
            {
                throw (new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message));
            }

            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message));
            }
        }

        /// <summary>
        /// Runs a provider command; neither a lost connection nor a timeout triggers a reconnect,
        /// so the command is sent only once.
        /// </summary>
        public void AS_Execute(string ProviderName,
                               string CommandText,
                               ref object Params,
                               ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName,
                               CommandText,
                               ref Params,
                               ref OwnerData);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException e)
            {
                // Passes the connection error text through, while Generic and the later methods
                // replace it with the inactivity message.
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (TimeoutException timeout)
            {
                throw (new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message));
            }

            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message));
            }
        }

        /// <summary>
        /// Logs in on the current channel; InicializaServer also calls it to repeat the login after
        /// a reconnect.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {

            try
            {
                // Saved before the call, so even a rejected or failed login becomes the input
                // InicializaServer resends.
                g_data_in = p_data_in;
                object[] pDataOUT;
                // The cast sits inside the try, so a non-array input ends in the general clause
                // below as a COMException carrying only the cast message.
                int ProgramLogin = com.ProgramLogin(
                    (Object[])p_data_in,
                    out pDataOUT,
                    out p_txtError);
                p_data_out = pDataOUT;
                return ProgramLogin;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException e)
            {
                // On communication failures and timeouts the method reports a failed login through
                // its return value and error text instead of throwing. The out value becomes a
                // boxed 0, not an array, so callers must check the return code before reading it.
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                // Unlike the other methods, the exception's type name is not prefixed here.
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }

        }

        /// <summary>
        /// Runs a generic request; DBNull is sent as {""}, any other value must be an object array,
        /// and that cast runs before the try block.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {

            object[] p_datain;

            if (pDataIN is DBNull)
            {
                p_datain = new Object[1];
                p_datain[0] = "";
            }
            else
                p_datain = (Object[])pDataIN;

            try
            {
                object[] pDataOUT1;
                int Generic = com.Generic(
                    p_datain,
                    out pDataOUT1);
                pDataOUT = pDataOUT1;
                return Generic;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException e)
            {
                // A lost connection is not retried; the caller gets the exception type name
                // followed directly by the inactivity message.
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message));
            }
            catch (TimeoutException timeout)
            {
                throw (new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + Message));
            }

            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message));
            }

        }

        /// <summary>
        /// Returns the server's date and time with no retry on any failure; from here on, messages
        /// separate the type name from the text with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException timeout)
            {
                throw (new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + "  " + Message));
            }
            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message));
            }

        }

        /// <summary>
        /// Sends a program code with no result; failures are only converted to COMException, never
        /// retried.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException timeout)
            {
                throw (new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + "  " + Message));
            }
            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message));
            }
        }

        /// <summary>
        /// pArrPrograma is cast inside the try, so a non-array value becomes a COMException from
        /// the general clause; the service's output array comes back through pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma,
                                              string pStParams,
                                              string pStTipUsua,
                                              string pStCodUsua,
                                              out object pDataOUT)
        {
            try
            {
                object[] pDataOUT1;
                com.BuscarPathProgramaArreglo(
                    (Object[])pArrPrograma,
                    pStParams,
                    pStTipUsua,
                    pStCodUsua,
                    out pDataOUT1);
                pDataOUT = pDataOUT1;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException timeout)
            {
                throw (new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + "  " + Message));
            }
            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message));
            }

        }

        /// <summary>
        /// Returns the service's integer result unchanged, with no reconnect on failure.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {

            try
            {
                return com.GenerarRMT((Object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException timeout)
            {
                throw (new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + "  " + Message));
            }
            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message));
            }
        }

        /// <summary>
        /// Same conversion-only error handling as GenerarRMT; the input must be an object array.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((Object[])pDataIN);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }
            catch (CommunicationException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message));
            }
            catch (TimeoutException timeout)
            {
                throw (new System.Runtime.InteropServices.COMException(timeout.GetType().FullName + "  " + Message));
            }
            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message));
            }
        }

        /// <summary>
        /// Both lost connections and timeouts lead to one reconnect and rerun, as in
        /// AS_ApplyUpdates and AS_GetRecords, so the statement may be sent to the server twice.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataOUT1;
                // The cast is inside the try; an invalid input is reported through the general
                // clause and never retried.
                int EjecutarSQL = com.EjecutarSQL((Object[])pDataIN, out pDataOUT1, out pStError);
                pDataOUT = pDataOUT1;
                return EjecutarSQL;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.Message));
            }

            catch (CommunicationException)
            {

                // Reconnects and logs in again before rerunning the statement with the same input;
                // pDataOUT and pStError then come from the second call.
                InicializaServer();
                object[] pDataOUT1;
                int EjecutarSQL = com.EjecutarSQL((Object[])pDataIN, out pDataOUT1, out pStError);
                pDataOUT = pDataOUT1;
                return EjecutarSQL;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pDataOUT1;
                int EjecutarSQL = com.EjecutarSQL((Object[])pDataIN, out pDataOUT1, out pStError);
                pDataOUT = pDataOUT1;
                return EjecutarSQL;
            }

            catch (Exception e)
            {
                throw (new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message));
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the current channel; Set_Appserver also calls it before replacing the channel.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted WCF channel throws, so a faulted channel is aborted instead;
                // a healthy one is closed so its session ends normally.
                if (((IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }


    }
}
