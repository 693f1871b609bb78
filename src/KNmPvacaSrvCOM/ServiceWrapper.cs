/*
 * Builds a WCF client channel for contract T over net.tcp with transport security and hands it out
 * through Channel; the factory that made it is not kept.
 */
using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        private T channel;

        public ServiceWrapper(string servidor, string puerto)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.Transport);
            EndpointAddress direccion = new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + typeof(T).Name.Substring(1));
            ChannelFactory<T> fabrica = new ChannelFactory<T>(binding, direccion);
            channel = fabrica.CreateChannel();
        }

        public T Channel
        {
            get
            {
                return channel;
            }
        }
    }
}
