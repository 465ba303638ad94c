// Stand-in for the backend's socket layer (none can be had here): accepts TCP clients on 127.0.0.1 and cuts frames
// (u16 bodyLength, u16 cmd, u16 scmd, i32 token, i32 uid, body; little-endian).
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public delegate void FrameHandler(Session s, int cmd, int scmd, int token, int uid, R body);

public static class Net
{
    public static void Listen(int port, FrameHandler onFrame, Action<Session> onClose)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Thread t = new Thread(() => AcceptLoop(listener, onFrame, onClose));
        t.IsBackground = true;
        t.Start();
    }

    static void AcceptLoop(TcpListener listener, FrameHandler onFrame, Action<Session> onClose)
    {
        while (true)
        {
            Socket sock;
            try
            {
                sock = listener.AcceptSocket();
            }
            catch (Exception)
            {
                return;
            }
            sock.NoDelay = true;
            sock.SendTimeout = 5000;
            Session s = new Session();
            s.Socket = sock;
            IPEndPoint ep = sock.RemoteEndPoint as IPEndPoint;
            if (ep != null)
            {
                s.Ip = ep.Address.ToString();
            }
            Thread t = new Thread(() => ReadLoop(s, onFrame, onClose));
            t.IsBackground = true;
            t.Start();
        }
    }

    static bool ReadFull(Socket sock, byte[] buf)
    {
        int got = 0;
        while (got < buf.Length)
        {
            int n = sock.Receive(buf, got, buf.Length - got, SocketFlags.None);
            if (n <= 0)
            {
                return false;
            }
            got += n;
        }
        return true;
    }

    static void ReadLoop(Session s, FrameHandler onFrame, Action<Session> onClose)
    {
        byte[] head = new byte[14];
        try
        {
            while (ReadFull(s.Socket, head))
            {
                int len = BitConverter.ToUInt16(head, 0);
                int cmd = BitConverter.ToUInt16(head, 2);
                int scmd = BitConverter.ToUInt16(head, 4);
                int token = BitConverter.ToInt32(head, 6);
                int uid = BitConverter.ToInt32(head, 10);
                byte[] body = new byte[len];
                if (!ReadFull(s.Socket, body))
                {
                    break;
                }
                lock (Store.Lock)
                {
                    if (cmd != 100)
                    {
                        Store.Log("recv " + cmd + "-" + scmd + " (" + len + " bytes) from " + (s.Account != null ? s.Account.Uid.ToString() : s.Ip));
                    }
                    try
                    {
                        onFrame(s, cmd, scmd, token, uid, new R(body));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("error handling " + cmd + "-" + scmd + ": " + e);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        Close(s);
        lock (Store.Lock)
        {
            try
            {
                onClose(s);
            }
            catch (Exception e)
            {
                Console.WriteLine("error on disconnect: " + e);
            }
        }
    }

    public static void Close(Session s)
    {
        s.Alive = false;
        try
        {
            s.Socket.Shutdown(SocketShutdown.Both);
        }
        catch (Exception)
        {
        }
        s.Socket.Close();
    }

    // Closes a little later, so that what was just sent reaches the client first.
    public static void CloseLater(Session s, int ms)
    {
        System.Threading.Tasks.Task.Delay(ms).ContinueWith(_ => Close(s));
    }
}
