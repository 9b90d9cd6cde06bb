// Stand-in for the application server behind contract IKGnTemprWCF, an outside server that can't
// be had here. Its arguments are the two values a client gives Set_Appserver (host:port, service
// name). It answers each call from that call's arguments or from what its session did before,
// prints one line for each call, and serves until the process is ended.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KGnTemprBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KGnTemprService : IKGnTemprWCF
    {
        /// <summary>How long each call waits before it is answered; tests set it to make a client time out.</summary>
        public static TimeSpan Delay = TimeSpan.Zero;

        private bool loggedIn;
        private readonly List<object> providerNames = new List<object>();

        public static ServiceHost Open(string valueA, string valueB)
        {
            ServiceHost host = new ServiceHost(typeof(KGnTemprService));
            host.AddServiceEndpoint(typeof(IKGnTemprWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + valueA + "/" + valueB);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Open(args[0], args[1]);
            Console.WriteLine("Serving net.tcp://" + args[0] + "/" + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Text form of a value: arrays in braces, strings in quotes. Answers typed object carry
        /// arrays in this form, because Mono's WCF leaves out an operation's known types.
        /// </summary>
        private static string Show(object value)
        {
            object[] items = value as object[];
            if (items != null)
                return "{" + string.Join(", ", Array.ConvertAll(items, Show)) + "}";
            return value is string ? "\"" + value + "\"" : value == null ? "null" : Convert.ToString(value);
        }

        /// <summary>
        /// Prints the call with its arguments; every call but ProgramLogin needs a logged-in session.
        /// </summary>
        private void Answer(string call, params object[] arguments)
        {
            Console.WriteLine(call + " " + Show(arguments));
            Thread.Sleep(Delay);
            if (!loggedIn && call != "ProgramLogin")
                throw new FaultException(call + ": the session has not logged in");
        }

        /// <summary>Answer for the provider calls, whose first argument is the provider's name.</summary>
        private void UseProvider(string call, params object[] arguments)
        {
            Answer(call, arguments);
            if (!providerNames.Contains(arguments[0]))
                providerNames.Add(arguments[0]);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Answer("ProgramLogin", pDataIN);
            pDataOUT = new object[0];
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "ProgramLogin: no user given";
                return 1;
            }
            loggedIn = true;
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Answer("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Answer("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Answer("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Answer("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Answer("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Answer("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Answer("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Answer("Procesar", pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            UseProvider("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            UseProvider("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Count;
            return Show(new object[] { ProviderName, CommandText, Params });
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            UseProvider("AS_DataRequest", ProviderName, Data);
            return Show(Data);
        }

        public object AS_GetProviderNames()
        {
            Answer("AS_GetProviderNames");
            return Show(providerNames.ToArray());
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            UseProvider("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            UseProvider("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            UseProvider("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Params = CommandText;
        }
    }
}
