using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using ClientSocket;

/// <summary>
/// Owns the one TCP socket (login server first, then game server). Frame, both ways, little-endian:
/// u16 body length, u16 cmd, u16 scmd, i32 token, i32 uid, then the body.
/// A background thread receives frames into a queue; pre_Decode hands them out on the main thread.
/// </summary>
public static class MessageManage
{
    public const int HeadSize = 14;

    public static event Event_MessageArrivaled event_MessageArrivaled;
    public static event Event_Socket_Close event_Socket_Close;

    static readonly object lockObj = new object();
    static Socket socket = null;
    // Changes on every close and every new socket, so a stale receive thread can tell it is stale.
    static int socketId = 0;
    static volatile bool isConnected = false;
    static Queue<MessageDate> recvQueue = new Queue<MessageDate>();

    static int messageToken = 0;
    static int messageUid = 0;

    public static bool IsConnected
    {
        get
        {
            return isConnected;
        }
    }

    public static int MessageToken
    {
        get
        {
            return messageToken;
        }
    }

    public static int MessageUid
    {
        get
        {
            return messageUid;
        }
    }

    public static void SetMessageToken(int token)
    {
        messageToken = token;
    }

    public static void SetMessageUid(int uid)
    {
        messageUid = uid;
    }

    public static void InitMessageHead(MessageDate msg, ushort cmd, ushort scmd)
    {
        msg.MessageCmd = cmd;
        msg.MessageSCmd = scmd;
        msg.MessageSize = 0;
    }

    /// <summary>
    /// Returns the bytes written, or -1 when there is no connection.
    /// </summary>
    public static int SendMessage(MessageDate msg)
    {
        Socket s;
        int id;
        lock (lockObj)
        {
            s = socket;
            id = socketId;
        }
        if (s == null)
        {
            return -1;
        }

        byte[] frame = new byte[HeadSize + msg.MessageSize];
        GameZXMath.Ushort16ToBytes(msg.MessageSize, frame, 0);
        GameZXMath.Ushort16ToBytes(msg.MessageCmd, frame, 2);
        GameZXMath.Ushort16ToBytes(msg.MessageSCmd, frame, 4);
        GameZXMath.Int32ToBytes(messageToken, frame, 6);
        GameZXMath.Int32ToBytes(messageUid, frame, 10);
        Array.Copy(msg.MessageValue, 0, frame, HeadSize, msg.MessageSize);

        try
        {
            return s.Send(frame);
        }
        catch (Exception)
        {
            OnSocketLost(id);
            return -1;
        }
    }

    /// <summary>
    /// Raises event_MessageArrivaled for each message received so far. Stops as soon as a handler
    /// closes the socket; the frames still buffered are dropped with it.
    /// </summary>
    public static void pre_Decode()
    {
        int id;
        int count;
        lock (lockObj)
        {
            id = socketId;
            count = recvQueue.Count;
        }

        for (int i = 0; i < count; i++)
        {
            MessageDate msg;
            lock (lockObj)
            {
                if (!isConnected || id != socketId || recvQueue.Count == 0)
                {
                    return;
                }
                msg = recvQueue.Dequeue();
            }

            if (event_MessageArrivaled != null)
            {
                try
                {
                    event_MessageArrivaled(msg);
                }
                catch (Exception e)
                {
                    Debug.LogError("pre_Decode " + msg.MessageCmd + "-" + msg.MessageSCmd + " : " + e);
                }
            }
        }
    }

    public static void CloseSocket()
    {
        Socket s;
        lock (lockObj)
        {
            s = socket;
            socket = null;
            isConnected = false;
            socketId++;
            recvQueue.Clear();
        }
        Shut(s);
    }

    /// <summary>
    /// Called by ServerConnecter once a connect succeeded: replaces the current socket and starts
    /// receiving on it.
    /// </summary>
    internal static void Attach(Socket s)
    {
        CloseSocket();
        int id;
        lock (lockObj)
        {
            socket = s;
            id = ++socketId;
            isConnected = true;
        }

        Thread thread = new Thread(() => ReceiveLoop(s, id));
        thread.IsBackground = true;
        thread.Start();
    }

    static void ReceiveLoop(Socket s, int id)
    {
        byte[] head = new byte[HeadSize];
        try
        {
            while (ReadFull(s, head, HeadSize))
            {
                int size = head[0] | (head[1] << 8);
                UInt16 cmd = (UInt16)(head[2] | (head[3] << 8));
                UInt16 scmd = (UInt16)(head[4] | (head[5] << 8));
                byte[] body = new byte[size];
                if (!ReadFull(s, body, size))
                {
                    break;
                }

                MessageDate msg = new MessageDate(cmd, scmd, body);
                lock (lockObj)
                {
                    if (id != socketId)
                    {
                        return;
                    }
                    recvQueue.Enqueue(msg);
                }
            }
        }
        catch (Exception)
        {
        }
        OnSocketLost(id);
    }

    static bool ReadFull(Socket s, byte[] buffer, int size)
    {
        int got = 0;
        while (got < size)
        {
            int n = s.Receive(buffer, got, size - got, SocketFlags.None);
            if (n <= 0)
            {
                return false;
            }
            got += n;
        }
        return true;
    }

    /// <summary>
    /// The peer closed or the socket failed. Only the current socket counts; a socket closed on
    /// purpose already has an old id.
    /// </summary>
    static void OnSocketLost(int id)
    {
        Socket s;
        lock (lockObj)
        {
            if (id != socketId || socket == null)
            {
                return;
            }
            s = socket;
            socket = null;
            isConnected = false;
            socketId++;
            recvQueue.Clear();
        }
        Shut(s);

        if (event_Socket_Close != null)
        {
            event_Socket_Close(1);
        }
    }

    static void Shut(Socket s)
    {
        if (s == null)
        {
            return;
        }
        try
        {
            s.Shutdown(SocketShutdown.Both);
        }
        catch (Exception)
        {
        }
        s.Close();
    }
}
