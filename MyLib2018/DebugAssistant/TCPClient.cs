/*
 * Connects to a TCP server as a client, receives on a background thread and sends on the caller's
 * thread. The constructor connects at once and starts the receive loop, which passes each chunk to
 * IpPortMsgShow and updates the running byte count. Distroy, also run by the finalizer, stops the
 * loop, closes the socket and aborts the thread.
 */
using System;
using MyLib2018.DelegateInterface;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace MyLib2018.DebugAssistant
{
    public class TcpClient : InternetInterface
    {
        /// <summary>
        /// 程序运行标志
        /// </summary>
        public bool RunFlag { get; set; }
        /// <summary>
        /// TCP的Socket客户端
        /// </summary>
        private Socket ClientSocket = null;
        /// <summary>
        /// 接收数据线程
        /// </summary>
        private Thread ReceiveThread = null;
        /// <summary>
        /// 连接服务器
        /// </summary>
        /// <param name="ip">服务器ip</param>
        /// <param name="port">端口号</param>
        public TcpClient(string ip, int port)
        {
            // Set before connecting, because the receive thread loops only while this flag is
            // true.
            RunFlag = true;
            ConnectServer(ip, port);
        }

        /// <summary>
        /// 类实例销毁把已新建的对象进行销毁
        /// </summary>
        ~TcpClient()
        {
            Distroy();
        }

        /// <summary>
        /// 有数据到来时回调显示，委托方法（多线程方法不能放在UI界面线程执行，需先定义，再显示）
        /// </summary>
        public DelegateInterface.DelegateInterface.DelegateIpPortMsgShow IpPortMsgShow { get; set; }

        public int SendCount { get; set; }
        public int ReceiveCount { get; set; }
        public DelegateInterface.DelegateInterface.DelageteInt2CallbackInterface ShowReceiveCount { get; set; }
        public DelegateInterface.DelegateInterface.DelageteInt2CallbackInterface ShowSendCount { get; set; }

        /// <summary>
        /// 连接服务器方法
        /// </summary>
        /// <param name="ip">IP</param>
        /// <param name="port">端口号</param>
        private void ConnectServer(string ip, int port)
        {
            // An IPv4 stream socket; a bad address string or a refused connection throws out of
            // the constructor before any thread starts.
            ClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            //指定服务器终节点ip和Port
            IPAddress serverIp = IPAddress.Parse(ip);
            IPEndPoint serverEp = new IPEndPoint(serverIp, port);
            ClientSocket.Connect(serverEp);
            ReceiveThread = new Thread(Receive);
            ReceiveThread.IsBackground = true;
            // The loop works on the socket passed here as the thread argument, not on the field.
            ReceiveThread.Start(ClientSocket);
        }

        /// <summary>
        /// 接收数据的方法
        /// </summary>
        /// <param name="obj"></param>
        private void Receive(object obj)
        {
            Socket client = obj as Socket;
            while (RunFlag)
            {
                try
                {
                    byte[] recBuf = new byte[8192];
                    // With this overload, socket errors come back through the discarded out value
                    // instead of being thrown, so a failed read also shows up as a size of 0.
                    int recSize = client.Receive(recBuf, 0, recBuf.Length, SocketFlags.None, out _);
                    // 当从客户端发来的数据为空（或连接出错）时，跳出循环  
                    if (recSize <= 0)
                    {
                        return;
                    }
                    // 数据正常时  
                    byte[] buf = new byte[recSize];
                    // Only the bytes actually received are copied, so the callback gets an array
                    // of exact length instead of the 8192-byte buffer.
                    Array.Copy(recBuf, buf, recSize);
                    ReceiveCount += recSize;
                    ShowReceiveCount?.Invoke(ReceiveCount);
                    // RemoteEndPoint text is "address:port", so element 0 is the address and
                    // element 1 the port.
                    string[] strIpAndPort = client.RemoteEndPoint.ToString().Split(':');
                    IpPortMsgShow(strIpAndPort[0], Convert.ToInt32(strIpAndPort[1]), buf);
                }
                catch { }
            }
        }

        /// <summary>
        /// 断开连接，销毁对象
        /// </summary>
        public void Distroy()
        {
            // Clearing the flag first lets the loop exit once the closed socket makes Receive
            // fail.
            RunFlag = false;
            if (ClientSocket != null)
            {
                ClientSocket.Close();
                ClientSocket = null;
            }
            if (ReceiveThread != null)
            {
                ReceiveThread.Abort();
                ReceiveThread = null;
            }
        }

        /// <summary>
        /// 发送数据方法
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="buffer"></param>
        public void SendData(string ip, int port, byte[] buffer)
        {
            // Sends to the connected server and does nothing once Distroy has cleared the socket;
            // SendCount grows by the full buffer length.
            if (ClientSocket == null)
                return;
            ClientSocket.Send(buffer, 0, buffer.Length, SocketFlags.None);
            SendCount += buffer.Length;
            ShowSendCount?.Invoke(SendCount);
        }

    }
}
