namespace KactusDiscovery
{
    using System.ServiceModel;

    // Opens a channel of contract T to the application server valueA (host name or address) at
    // port valueB, as in a SimpleObjectBroker server entry.
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            // The contract requires a session, so the binding is net.tcp.
            ChannelFactory<T> factory = new ChannelFactory<T>(
                new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            Channel = factory.CreateChannel();
        }
    }
}
