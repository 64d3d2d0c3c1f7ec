/*
 * Runs a TCP listener for the debugging tool: one background thread accepts connections, and each
 * client gets its own receive thread. Clients and their threads are stored in two dictionaries
 * keyed by remote IP address only, so a new connection from an IP already present replaces the old
 * socket and thread. Received data goes to IpPortMsgShow with running byte counts, the client list
 * is pushed to ShowIp2ComboBox on every accept, and Distroy, also run by the finalizer, closes
 * everything.
 */
using System;
using MyLib2018.DelegateInterface;
using System.Net.Sockets;
using System.Net;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

namespace MyLib2018.DebugAssistant
{
    public class TcpServer : InternetInterface
    {
        /// <summary>
        /// 程序运行标志
        /// </summary>
        public bool RunFlag { get; set; }
        /// <summary>
        /// TCPServer的Socket客户端集合
        /// </summary>
        public Dictionary<string, Socket> dicClient = new Dictionary<string, Socket>();

        /// <summary>
        /// 判断TCPServer线程是否已在运行
        /// </summary>
        public bool TcpServerRun = false;
        /// <summary>
        /// TCPServer的Socket的线程
        /// </summary>
        public Thread AcceptThread = null;

        /// <summary>
        /// TCPServer的Socket客户端存储线程的集合
        /// </summary>
        public Dictionary<string, Thread> dicClientThread = new Dictionary<string, Thread>();

        /// <summary>
        /// TCP的Socket服务器端
        /// </summary>
        private Socket commSocket = null;

        /// <summary>
        /// 类初始化1
        /// </summary>
        /// <param name="port">端口号</param>
        /// <param name="CommSocket">服务器Socket</param>
        public TcpServer(int port, Socket CommSocket)
        {
            // Set before any thread starts, because the client receive loops run only while this
            // is true.
            RunFlag = true;
            // Listens on every local interface at the given port; Bind throws if the port is
            // already in use.
            IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, port);
            CommSocket = new Socket(ipEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            CommSocket.NoDelay = true;
            CommSocket.Bind(ipEndPoint);
            // Up to 1000 pending connections can queue before Accept picks them up.
            CommSocket.Listen(1000);
            if (AcceptThread == null)
            {
                AcceptThread = new Thread(AcceptServer);
                AcceptThread.IsBackground = true;
                AcceptThread.Start(CommSocket);
            }
            // Kept so Distroy can close the listener, which is what unblocks Accept in
            // AcceptServer.
            commSocket = CommSocket;
        }

        /// <summary>
        /// 类实例销毁把已新建的对象进行销毁
        /// </summary>
        ~TcpServer()
        {
            Distroy();
        }

        /// <summary>
        /// 有数据到来时回调显示，委托方法（多线程方法不能放在UI界面线程执行，需先定义，再显示）
        /// </summary>
        public DelegateInterface.DelegateInterface.DelegateIpPortMsgShow IpPortMsgShow { get; set; }
        /// <summary>
        /// 发送数据计数
        /// </summary>
        public int SendCount { get; set; }
        public int ReceiveCount { get; set; }
        public DelegateInterface.DelegateInterface.DelageteInt2CallbackInterface ShowReceiveCount { get; set; }
        public DelegateInterface.DelegateInterface.DelageteInt2CallbackInterface ShowSendCount { get; set; }
        public DelegateInterface.DelegateInterface.DelegateShowDictionary ShowIp2ComboBox { get; set; }
        public DelegateInterface.DelegateInterface.DelegateShowMsg RemoveIp2ComboBox { get; set; }
        /// <summary>
        /// 拆卸ip地址和端口用于客户端的socket赋值
        /// </summary>
        /// <param name="ipPort"></param>
        private string[] SplitIpAndPort(string ipPort)
        {
            // For IPv4 endpoints the text is address:port, giving exactly two parts.
            return ipPort.Split(':');
        }

        /// <summary>
        /// 添加客户端socket
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="client"></param>
        private void AddClient(string ip, Socket client)
        {
            // A duplicate IP is ignored and the existing socket stays; ModifyClient removes the
            // old entry first so a replacement goes through.
            if (dicClient.Keys.Contains(ip))
                return;

            dicClient.Add(ip, client);
        }

        /// <summary>
        /// 删除客户端socket
        /// </summary>
        /// <param name="ip"></param>
        private void RemoveClient(string ip)
        {
            if (!dicClient.Keys.Contains(ip))
                return;

            // The socket is closed before it is removed, which ends any Receive blocked on it.
            dicClient[ip].Close();
            dicClient.Remove(ip);
        }

        /// <summary>
        /// 修改客户端socket
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="client"></param>
        private void ModifyClient(string ip, Socket client)
        {
            // Replacing an entry closes the previous socket for that IP, so its receive thread
            // gets 0 bytes, finds a different socket in dicClient and exits without touching the
            // new entry.
            if (dicClient.Keys.Contains(ip))
            {
                RemoveClient(ip);
            }
            AddClient(ip, client);
        }

        /// <summary>
        /// 添加客户端socket线程
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="th"></param>
        private void AddClientThread(string ip, Thread th)
        {
            if (dicClientThread.Keys.Contains(ip))
                return;

            dicClientThread.Add(ip, th);
        }

        /// <summary>
        /// 删除客户端socket线程
        /// </summary>
        /// <param name="ip"></param>
        private void RemoveClientThread(string ip)
        {
            if (!dicClientThread.Keys.Contains(ip))
                return;

            Thread th = dicClientThread[ip];
            dicClientThread.Remove(ip);
            th.Abort();   // 客户端自己的接收线程调用时，Abort 立即结束本线程，所以先移除
        }

        /// <summary>
        /// 修改客户端socket线程
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="th"></param>
        private void ModifyClientThread(string ip, Thread th)
        {
            // The old thread for that IP is aborted before the new one is stored.
            if (dicClientThread.Keys.Contains(ip))
            {
                RemoveClientThread(ip);
            }
            AddClientThread(ip, th);
        }
        
        /// <summary>
        /// 接受客户端连接的方法
        /// </summary>
        /// <param name="obj">实参：服务端socket</param>
        private void AcceptServer(Object obj)
        {
            Socket server = obj as Socket;
            TcpServerRun = true;
            // Accept failures are swallowed and retried; once Distroy clears TcpServerRun and
            // closes the listener, the next failure ends the loop.
            while (TcpServerRun)
            {
                Socket client = null;
                try
                {
                    client = server.Accept();
                }
                catch { }
                if (client == null)
                {
                    continue;
                }
                string[] strIpAndPort = SplitIpAndPort(client.RemoteEndPoint.ToString());
                // The client is registered before its thread starts, so the identity check in
                // ClientReceiveBufThread can find it in dicClient.
                ModifyClient(strIpAndPort[0], client);

                //创建线程，接收当前客户端消息
                Thread acceptThread = new Thread(this.ClientReceiveBufThread);
                acceptThread.IsBackground = true;
                acceptThread.Start(client);
                ModifyClientThread(strIpAndPort[0], acceptThread);
                // ShowIp2ComboBox is invoked directly, so it must be assigned before the first
                // client connects; it receives the live dictionary.
                ShowIp2ComboBox(dicClient);
            }
        }
        /// <summary>
        /// 接受客户端数据方法
        /// </summary>
        /// <param name="obj"></param>
        private void ClientReceiveBufThread(Object obj)
        {
            Socket client = obj as Socket;
            string[] strIpAndPort;
            try
            {
                strIpAndPort = client.RemoteEndPoint.ToString().Split(':');
            }
            catch
            {
                return;   // 线程开始前本连接已被同一地址的新客户端替换（或服务器已关闭）
            }
            // Receive errors other than a zero-length read are swallowed, and the loop retries
            // while RunFlag stays true.
            while (RunFlag)
            {
                try
                {
                    byte[] recBuf = new byte[8192];
                    int recSize = client.Receive(recBuf, 0, recBuf.Length, SocketFlags.None, out _);
                    // 当从客户端发来的数据为零（或连接出错）时，删除该客户端
                    if (recSize <= 0)
                    {
                        // 服务器关闭（Stop），或本连接已被同一地址的新客户端替换时，不动集合
                        if (!RunFlag || !dicClient.TryGetValue(strIpAndPort[0], out Socket kept) || kept != client)
                            return;
                        // Order matters here: the socket entry and the UI list are cleaned first
                        // and the thread entry last, because RemoveClientThread aborts this very
                        // thread and nothing after it would run.
                        RemoveClient(strIpAndPort[0]);
                        RemoveIp2ComboBox(strIpAndPort[0]);
                        RemoveClientThread(strIpAndPort[0]);
                        return;
                    }
                    // 数据正常时
                    byte[] buf = new byte[recSize];
                    Array.Copy(recBuf, buf, recSize);
                    ReceiveCount += recSize;
                    ShowReceiveCount?.Invoke(ReceiveCount);
                    // The address and port come from this connection's remote endpoint, split once
                    // when the thread started.
                    IpPortMsgShow(strIpAndPort[0], Convert.ToInt32(strIpAndPort[1]), buf);
                }
                catch { }
            }
        }

        /// <summary>
        /// send data method
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="sendBuf"></param>
        public void SendData(string ip, int port, byte[] sendBuf)
        {
            // Clients are looked up by IP alone; an unknown IP sends nothing and leaves SendCount
            // unchanged.
            if (!dicClient.ContainsKey(ip))
                return;
            dicClient[ip].Send(sendBuf, 0, sendBuf.Length, SocketFlags.None);
            SendCount += sendBuf.Length;
            ShowSendCount?.Invoke(SendCount);
        }

        public void Distroy()
        {
            // Both flags are cleared first, and the short sleep gives the loops a chance to see
            // them before the sockets are closed and the threads aborted.
            TcpServerRun = false;
            RunFlag = false;
            System.Threading.Thread.Sleep(50);
            //首先销毁TCPServer的Socket
            if (commSocket != null)
            {
                commSocket.Close();
                commSocket = null;
            }
            if (AcceptThread != null)
            {
                AcceptThread.Abort();
                AcceptThread = null;
            }
            //销毁字典集合socket和线程
            foreach (Socket s in dicClient.Values)
                s.Close();
            // By now every client socket is closed, so their receive threads see RunFlag false and
            // return without touching the dictionaries; the remaining threads are then aborted.
            dicClient.Clear();
           
            foreach (Thread th in dicClientThread.Values)
            {
                th.Abort();
            }
            dicClientThread.Clear();
        }

    }
}
