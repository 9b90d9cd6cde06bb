using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Makes the client channel for contract T at net.tcp://valueA/valueB, where valueA is the
    /// application server's host and port and valueB the service's name on it.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
            Channel = factory.CreateChannel();
        }

        public T Channel { get; private set; }
    }
}
