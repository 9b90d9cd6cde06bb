/*
 * Exposes a COM-creatable object that passes each contract method to a WCF service channel. It
 * adapts COM inputs such as DBNull or single values to the object arrays the contract expects, and
 * turns WCF failures into COMException. Set_Appserver opens the channel and stores its two
 * arguments, and ProgramLogin stores the login input; after a connection failure, InicializaServer
 * replays both to rebuild the session. Most AS_ methods and EjecutarSQL then retry the call once,
 * while the other methods wrap the failure or return an error status. Dispose closes a healthy
 * channel and aborts a faulted one.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using KGnTemprBD.ServiceReference;
using Midas;


namespace KGnTemprBD
{
	/// <summary>
	/// AutoDual gives COM clients a dual interface generated from this class's public members, so
	/// changing their order or signatures changes what early-bound clients see.
	/// </summary>
	[ComVisible(true), ProgId("KGnTemprBD.KGnTempr"), ClassInterface(ClassInterfaceType.AutoDual), Guid("4D8854AF-11DF-4B04-B481-1700F0685AF9")]
    public class KGnTempr:IKGnTempr, Midas.IAppServer, IDisposable
    {
	    /// <summary>
	    /// Null until Set_Appserver runs, so a contract method called before that fails with a
	    /// NullReferenceException wrapped in a COMException.
	    /// </summary>
	    private IKGnTemprWCF com = null;
        /// <summary>
        /// Input of the last ProgramLogin call; InicializaServer logs in again with it after a
        /// reconnect.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Receives the re-login error text, which becomes the message of the COMException that
        /// InicializaServer throws.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Arguments of the last Set_Appserver call, reused unchanged whenever InicializaServer
        /// rebuilds the channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// Spanish notice that the idle time was exceeded and the user should log in again. It is
        /// appended to the exception type name when a timeout or an unretried connection failure
        /// becomes a COMException. Before BuscarFechaServidor it follows the name directly, as in
        /// "System.TimeoutException" plus this text; from BuscarFechaServidor onward two spaces
        /// come first.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
	

		/// <summary>
		/// COM activation through the ProgId needs this public parameterless constructor; the
		/// object cannot serve calls until Set_Appserver has opened a channel.
		/// </summary>
		public KGnTempr()
		{

		}

        /// <summary>
        /// Rebuilds the session: Set_Appserver aborts the current channel and opens a new one with
        /// the saved arguments, then ProgramLogin replays the saved input on it. It relies on
        /// values saved by earlier Set_Appserver and ProgramLogin calls. A status of 1 becomes a
        /// COMException with the server's or WCF's error text; ProgramLogin also returns 1 when the
        /// new channel cannot connect or times out. A server fault during the login escapes as a
        /// COMException from ProgramLogin.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }


        /// <summary>
        /// InicializaServer also calls this, so the values stored here are the ones every later
        /// reconnect uses.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // Each call creates a new channel. The previous one, often faulted, is aborted.
            if (com != null)
                ((IClientChannel)com).Abort();
            ServiceWrapper<IKGnTemprWCF> wrapper = new ServiceWrapper<IKGnTemprWCF>(valueA, valueB);
            com = wrapper.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
		{
		}

		public void Dispose()
		{
			if(com != null)
			{
				// Close on a faulted WCF channel throws, so a faulted channel is aborted; a
				// healthy one is closed so its session ends in an orderly way.
				if(((IClientChannel)com).State == CommunicationState.Faulted)
				{
					((IClientChannel)com).Abort();
				}
				else
				{
					((IClientChannel)com).Close();
				}
			}
		}

		#region Contratos
		#region AppServer Contracts
        /// <summary>
        /// Applies a delta through the provider. On a communication failure, it reconnects, logs in
        /// again and retries once. The retry is outside the try block, so a second failure reaches
        /// the caller as the raw WCF exception. A timeout is not retried, because the server may
        /// already have applied the delta.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object value;
            try
            {
                value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result reaches COM as DBNull.Value, so the client sees a Null variant
                // rather than an empty one.
                if (value == null)
                    value = DBNull.Value;
                return value;

            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // above that one; the reverse order does not compile. A server fault is passed on
                // by its message only and is never retried.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                value = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (value == null)
                    value = DBNull.Value;
                return value;
            }
            catch (TimeoutException ex)
            {
                // Only the type name and the fixed notice are kept here; the timeout's own message
                // is dropped.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Anything else, such as a null channel, becomes the type name directly followed
                // by its message, with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Normalises COM inputs: a null CommandText is sent as an empty string, and Params
            // always travels as an object array.
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";
            // A DBNull Params has just become "", which is not an array and so is wrapped. DBNull
            // gives {""}, a scalar 5 gives {5}, and an existing object[] is sent as is.
            object[] p1;
            if ((Params is object[]) && !(Params is DBNull))
                p1 = (object[])Params;
            else
            {
                p1 = new object[1];
                p1[0] = Params;
            }
            object value;
            try
            {
                value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p1, ref OwnerData);
                // What the server writes back into p1 is not copied to the caller; Params always
                // comes back as an empty string, also after a retry.
                Params = "";
                return value;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p1, ref OwnerData);
                Params = "";
                return value;
            }
            catch (TimeoutException ex)
            {
                // Unlike the other methods, a timeout here also reconnects and retries once, and a
                // failure of that retry escapes unwrapped.
                InicializaServer();
                value = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref p1, ref OwnerData);
                Params = "";
                return value;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName,object Data)
        {
            // The cast sits before the try, so Data that is neither DBNull nor an object array
            // throws InvalidCastException directly instead of a COMException; DBNull is sent as
            // {""}.
            object[] p1;
            if (Data is DBNull)
            {
                p1 = new object[1];
                p1[0] = "";
            }
            else
                p1 = (object[])Data;

            try
            {
                return com.AS_DataRequest(ProviderName, p1);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, p1);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Follows the AS_ApplyUpdates pattern, as do AS_GetParams and AS_RowRequest. Faults and
        /// timeouts become COMExceptions, and a connection failure triggers one reconnect and retry
        /// whose exceptions reach the caller unwrapped.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName,ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText,ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Unlike the other AS_ methods, a connection failure is not retried here, and only
                // its message is kept, without the type name.
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }



		#endregion
		#region Physical Contracts

        /// <summary>
        /// Saves the input before the cast and call, so a later reconnect replays exactly these
        /// arguments. The input must be an object array. The return value is the server's status;
        /// InicializaServer treats 1 as failure. A connection failure or timeout also returns 1.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            object[] p_data_out1;
            try
            {
                g_data_in = p_data_in;
                object[] p_data_in1 = (object[])p_data_in;
                int value = com.ProgramLogin(p_data_in1, out p_data_out1, out p_txtError);
                p_data_out = p_data_out1;
                return value;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // The output is a boxed 0 rather than an array, and the WCF message becomes the
                // error text that InicializaServer would throw.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                // Other failures, such as input that is not an object array, keep only their
                // message, without the type name.
                throw new COMException(ex.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            int value;
            object[] pDataIN1;
            // DBNull is sent as {""}; any other value is cast before the try, so a non-array
            // throws InvalidCastException unwrapped.
            if (pDataIN is DBNull)
            {   pDataIN1 = new object[1];
                pDataIN1[0] = "";
            }
            else
                pDataIN1 = (object[])pDataIN;
            try
            {
                object[] pDataOUT1;
                value = com.Generic(pDataIN1, out pDataOUT1);
                pDataOUT = pDataOUT1;
                return value;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Connection failures are not retried here; like timeouts, they give the type name
                // directly followed by the inactivity notice.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// This method and the ones after it up to AsignaEmpresa never reconnect. Faults pass on
        /// their message. Connection failures and timeouts give the type name, two spaces and the
        /// inactivity notice, and other errors give the type name, two spaces and their own
        /// message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua , string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, here and in GenerarRMT and AsignaEmpresa, so a
                // non-array argument surfaces as a COMException naming
                // System.InvalidCastException.
                object[] pArrPrograma2 = (object[])pArrPrograma;
                object[] pDataOUT1;
                com.BuscarPathProgramaArreglo(pArrPrograma2, pStParams, pStTipUsua, pStCodUsua, out  pDataOUT1);
                pDataOUT = pDataOUT1;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pDataIN1 = (object[])pDataIN;
                return com.GenerarRMT(pDataIN1);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        { 
            try
            {
                object[] pDataIN1 = (object[])pDataIN;
                com.AsignaEmpresa(pDataIN1);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// On a communication failure, this reconnects, logs in again and retries once with the
        /// same input. A failure during the retry is not caught here. A timeout is not retried,
        /// because the server may already have run the statement.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] pDataIN1;
            int value;
            object[] pDataOUT1;
            try
            {
                // Unlike in Generic, a non-array input is cast inside the try and so becomes a
                // COMException with the type name.
                pDataIN1 = (object[])pDataIN;
                value = com.EjecutarSQL(pDataIN1, out pDataOUT1, out  pStError);
                pDataOUT = pDataOUT1;
                return value;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                // pDataIN1 is not definitely assigned inside the catch, so the input is cast
                // again; an exception from InicializaServer or from this second call is not
                // caught.
                pDataIN1 = (object[])pDataIN;
                value = com.EjecutarSQL(pDataIN1, out pDataOUT1, out  pStError);
                pDataOUT = pDataOUT1;
                return value;
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Connection failures and timeouts are not retried. They return 0 with an output of 0 and
        /// the exception text.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pDataIn1 = (object[])pDataIn;
                object[] pDataOut1;
                int value = com.Procesar(pDataIn1, out pDataOut1, out pStError);
                pDataOut = pDataOut1;
                return value;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // The failure status here is 0, whereas ProgramLogin reports the same failures as
                // 1.
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

		#endregion
		#endregion
    }
}
