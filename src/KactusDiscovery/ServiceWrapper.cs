namespace KactusDiscovery
{
    using System.ServiceModel;

    // Opens a channel of contract T to the application server at host (a name or address) and
    // port, as in a SimpleObjectBroker server entry.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            // The contract requires a session, so the binding is net.tcp.
            ChannelFactory<T> factory = new ChannelFactory<T>(
                new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            Channel = factory.CreateChannel();
        }
    }
}
