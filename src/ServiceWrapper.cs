using System.ServiceModel;
using System.Xml;

namespace KactusDiscovery
{
    /// <summary>
    /// Opens the way to the application server: a sessionful channel of contract T over net.tcp,
    /// at net.tcp://{direccionServidor}/{nombreServicio}.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        /// <param name="direccionServidor">The server's host:port.</param>
        /// <param name="nombreServicio">The service's name on that server.</param>
        public ServiceWrapper(string direccionServidor, string nombreServicio)
        {
            // SecurityMode.None carries the session that the contract requires; the size limits are
            // lifted so that data packets of any size pass.
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
            ChannelFactory<T> factory = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + direccionServidor + "/" + nombreServicio));
            Channel = factory.CreateChannel();
        }
    }
}
