// Plain stand-in for the application server, which can't be had here: it hosts the library's own
// IKBpCesFAWCF at net.tcp://localhost:PORT/KBpCesFA so that KBpCesFA has a server to talk to.
using System;
using System.ServiceModel;
using System.Xml;
using KBpCesFABD.ServiceReference;

namespace AppServer
{
    public static class ServidorAplicacion
    {
        /// <summary>
        /// AppServer.exe [port]: listens until Enter is pressed.
        /// </summary>
        static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8523;
            ServiceHost host = Abrir(puerto);
            Console.WriteLine("Servidor de aplicación (stand-in) escuchando en net.tcp://localhost:" + puerto + "/KBpCesFA; Enter para detener");
            Console.ReadLine();
            host.Close();
        }

        /// <summary>
        /// Opens the service on the given port, on the same binding that KBpCesFA's channel uses.
        /// </summary>
        public static ServiceHost Abrir(int puerto)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
            ServiceHost host = new ServiceHost(typeof(ServicioKBpCesFA));
            host.AddServiceEndpoint(typeof(IKBpCesFAWCF), binding, "net.tcp://localhost:" + puerto + "/KBpCesFA");
            host.Open();
            return host;
        }
    }
}
