using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Utility
{
    /// <summary>The way back to the simulator's interface program.</summary>
    public static class InstrumentConnection
    {
        public static IPAddress address = IPAddress.Loopback;
        public static int port = InstrumentSettings.interfacePortNumber;
        public static IPEndPoint endPoint;

        /// <summary>Sends the text as one UDP datagram to endPoint.</summary>
        public static void sendClientData(string text)
        {
            using (UdpClient client = new UdpClient())
            {
                byte[] bytes = Encoding.ASCII.GetBytes(text);
                client.Send(bytes, bytes.Length, endPoint);
            }
        }
    }
}
