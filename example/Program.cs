// Does a COM caller's part: Example.exe HOST PORT USER PASSWORD
namespace Example
{
    using System;
    using KEdRjeasBD;

    public class Program
    {
        public static void Main(string[] args)
        {
            KEdRjeas client = new KEdRjeas();
            client.Set_Appserver(args[0], args[1]);
            object dataOut;
            string error;
            // The credentials go in as a two-item array, user first; the provider and SQL calls
            // below run only when the login result is 0.
            int login = client.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + error);
            if (login == 0)
            {
                string providers = (string)client.AS_GetProviderNames();
                Console.WriteLine("AS_GetProviderNames: " + providers);
                int recsOut;
                object parameters = DBNull.Value;
                object ownerData = "";
                // The provider list arrives as one comma-separated string, so Split(',')[0] takes
                // the first name; with "Clientes,Pedidos" this queries "Clientes", passing -1 as
                // Count.
                object records = client.AS_GetRecords(providers.Split(',')[0], -1, out recsOut, 0, "SELECT 1", ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + records);
                Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
                object sqlOut;
                int sql = client.EjecutarSQL(new object[] { "SELECT 1" }, out sqlOut, out error);
                Console.WriteLine("EjecutarSQL: " + sql + " " + string.Join(",", (object[])sqlOut) + " " + error);
            }
            // Dispose releases the channel; after it, calls on client are expected to raise
            // COMException, as DisposeReleasesTheChannel checks.
            client.Dispose();
        }
    }
}
