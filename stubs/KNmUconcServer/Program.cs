// Stand-in for the application server: hosts IKNmUconcWCF over net.tcp at the address that
// ServiceWrapper builds, and runs until it is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KNmUconcBD.ServiceReference;

namespace KNmUconcServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string address = "net.tcp://" + args[0] + ":" + args[1] + "/" + typeof(IKNmUconcWCF).Name;
            var host = new ServiceHost(typeof(KNmUconcService));
            host.AddServiceEndpoint(typeof(IKNmUconcWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            Console.WriteLine("Listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
