/*
 * Keeps one UdpClient and one background receive thread in static state. Start tears down any
 * previous client, binds a new broadcast-enabled socket and starts a receive thread tied to that
 * client; sends go to DevicePort at the given address. The _client field also marks the current
 * generation: the receive loop runs only while _client still refers to the client it was started
 * with, so Close or a new Start ends the old thread.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace WpfApp.NetData
{
    /// <summary>
    /// UDP收发：发往设备端口，接收线程把每个数据报交给 DevManager.AddDataToProcessList
    /// </summary>
    public static class UDP
    {
        private static UdpClient _client;
        private static Thread _recvThread;

        /// <summary>
        /// 设备端口
        /// </summary>
        public static int DevicePort { get; private set; }

        /// <summary>
        /// 搜索设备的广播地址
        /// </summary>
        public static IPAddress SearchAddress { get; private set; }

        public static void Start(int devicePort, string searchAddress)
        {
            Close();
            DevicePort = devicePort;
            SearchAddress = IPAddress.Parse(searchAddress);
            // Port 0 lets the system pick the local port, and this one socket both sends and
            // receives.
            _client = new UdpClient(0) { EnableBroadcast = true };
            _recvThread = new Thread(ReceiveProc)
            {
                Name = "UdpRecvThread",
                IsBackground = true
            };
            // The client is passed in so the thread can tell when a later Start or Close has
            // replaced it.
            _recvThread.Start(_client);
        }

        public static void Close()
        {
            // Clearing the field before closing makes the receive loop's identity check fail, and
            // closing unblocks its pending Receive so the thread exits.
            UdpClient client = _client;
            _client = null;
            client?.Close();
        }

        public static bool UdpSend(IPAddress ip, ref byte[] data, int length)
        {
            // The local copy stops a concurrent Close from nulling the field between the check and
            // the send; a send on a client that has just been closed is caught and returns false.
            UdpClient client = _client;
            if (client == null || ip == null)
            {
                return false;
            }
            try
            {
                client.Send(data, length, new IPEndPoint(ip, DevicePort));
                return true;
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
            {
                return false;
            }
        }

        /// <summary>
        /// 向搜索地址广播一帧(搜索设备)
        /// </summary>
        public static bool Search(byte[] data)
        {
            // Before Start, SearchAddress is null, so this returns false.
            return UdpSend(SearchAddress, ref data, data.Length);
        }

        private static void ReceiveProc(object state)
        {
            UdpClient client = (UdpClient)state;
            while (_client == client)
            {
                try
                {
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] data = client.Receive(ref remote);
                    DevManager.AddDataToProcessList(remote.Address, data, 0, true);
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    // Socket errors are swallowed and the loop keeps receiving; other errors are
                    // logged only while this client is still the current one.
                    if (_client == client && !(ex is SocketException))
                    {
                        Log.PLogs.Error("UDP.ReceiveProc", ex.ToString());
                    }
                }
            }
        }
    }
}
