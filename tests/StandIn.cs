/*
 * Starts the server executable under mono as a child process and hands out KEdRjeas clients
 * pointed at it. The port is chosen once in the constructor, so Stop followed by Start brings the
 * server back on the address that existing clients use. Start returns only after the server's
 * first output line, so callers can connect at once.
 */
namespace KEdRjeasBD.Tests
{
    using System;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading.Tasks;

    // Runs stubs/KEdRjeasServer under mono on a free loopback port of its own.
    public sealed class StandIn : IDisposable
    {
        public readonly string Port;
        Process process;

        public StandIn()
        {
            // Binding port 0 lets the system pick a free loopback port; the listener is stopped at
            // once so that the server can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Start();
        }

        public void Start()
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "KEdRjeasServer.exe " + Port + " Clientes Pedidos");
            start.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            start.UseShellExecute = false;
            // Standard input is redirected and held open because the server runs until its input
            // ends.
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            Process started = Process.Start(start);
            started.StandardOutput.ReadLine();
            // The remaining output is drained in the background so that the server never blocks on
            // a full pipe.
            Task.Run(() => started.StandardOutput.ReadToEnd());
            process = started;
        }

        public void Stop()
        {
            if (!process.HasExited)
                process.Kill();
            // WaitForExit returns only once the process has ended, so a following Start does not
            // overlap it.
            process.WaitForExit();
        }

        public KEdRjeas Client()
        {
            KEdRjeas client = new KEdRjeas();
            client.Set_Appserver("127.0.0.1", Port);
            return client;
        }

        public KEdRjeas LoggedIn()
        {
            KEdRjeas client = Client();
            object dataOut;
            string error;
            // The login result is not checked, since the server accepts any non-empty user and
            // password.
            client.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error);
            return client;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
