// Stand-in for the remote application server, which is outside code. It serves the IKEdRjeasWCF
// contract on net.tcp://localhost:PORT/IKEdRjeasWCF and answers from its input alone, so that
// KEdRjeas can run against it. Start: mono KEdRjeasServer.exe PORT PROVIDER...
// Results go back as strings: Mono's WCF does not send an array in a slot typed object.
namespace KEdRjeasServer
{
    using System;
    using System.Linq;
    using System.ServiceModel;
    using KEdRjeasBD.ServiceReference;

    // Without exception details, Mono's WCF replaces a fault's text with a general one.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Server : IKEdRjeasWCF
    {
        public static string[] Providers;
        string user;

        public static void Main(string[] args)
        {
            Providers = args.Skip(1).ToArray();
            string address = "net.tcp://localhost:" + args[0] + "/IKEdRjeasWCF";
            ServiceHost host = new ServiceHost(typeof(Server));
            host.AddServiceEndpoint(typeof(IKEdRjeasWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            Console.WriteLine("listening on " + address);
            Console.In.ReadToEnd();
            host.Abort();
        }

        static string Text(object value)
        {
            object[] items = value as object[];
            return items == null ? Convert.ToString(value) : "{" + string.Join(",", items) + "}";
        }

        // Prints the call line: the operation, the session's user and the arguments.
        void Log(string operation, object[] args)
        {
            Console.WriteLine(operation + " " + user + " " + string.Join(" ", args.Select(Text)));
        }

        // Prints the call line, then refuses the call when the session has no login.
        void Call(string operation, params object[] args)
        {
            Log(operation, args);
            if (user == null)
                throw new FaultException(operation + ": the session has no login");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("ProgramLogin", new object[] { pDataIN });
            pDataOUT = null;
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])) || string.IsNullOrEmpty(Convert.ToString(pDataIN[1])))
            {
                pStError = "user and password are required";
                return 1;
            }
            user = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Count;
            return string.Join("|", new object[] { ProviderName, CommandText }.Concat(Params));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            return string.Join("|", Data);
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return string.Join(",", Providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
