using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ClientSocket
{
    /// <summary>
    /// Connects MessageManage to a server. The addresses (host names or IPs) are tried in order, the
    /// main list first and then the backup list, each for at most MessageLogic.ConnOutTime seconds.
    /// Empty entries and "0.0.0.0" are skipped.
    /// </summary>
    public class ServerConnecter
    {
        List<string> ipList = new List<string>();
        int port;
        int timeoutMs;
        volatile bool isFinished = false;

        public ServerConnecter(List<string> ips, List<string> bakIps, int port)
        {
            if (ips != null)
            {
                ipList.AddRange(ips);
            }
            if (bakIps != null)
            {
                ipList.AddRange(bakIps);
            }
            this.port = port;
            timeoutMs = (int)(MessageLogic.ConnOutTime * 1000);
        }

        /// <summary>
        /// Starts the attempts on a background thread; WaitConnect waits for them to end.
        /// </summary>
        public void Connect()
        {
            isFinished = false;
            Thread thread = new Thread(TryConnect);
            thread.IsBackground = true;
            thread.Start();
        }

        public IEnumerator WaitConnect()
        {
            while (!isFinished)
            {
                yield return null;
            }
        }

        void TryConnect()
        {
            for (int i = 0; i < ipList.Count; i++)
            {
                string host = ipList[i] == null ? string.Empty : ipList[i].Trim();
                if (host == string.Empty || host == "0.0.0.0")
                {
                    continue;
                }

                IPAddress[] addresses;
                try
                {
                    addresses = Dns.GetHostAddresses(host);
                }
                catch (Exception)
                {
                    continue;
                }

                for (int j = 0; j < addresses.Length; j++)
                {
                    Socket s = new Socket(addresses[j].AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    try
                    {
                        if (s.ConnectAsync(addresses[j], port).Wait(timeoutMs) && s.Connected)
                        {
                            s.NoDelay = true;
                            MessageManage.Attach(s);
                            isFinished = true;
                            return;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    s.Close();
                }
            }
            isFinished = true;
        }
    }
}
