/*
 * Sends and receives UDP datagrams on one local port for the debugging tool. The constructor binds
 * a UdpClient on every interface and starts a background receive loop, which reports each datagram
 * with its sender's address and port. SendData can target any address, and Distroy, also run by
 * the finalizer, stops the loop, closes the socket and aborts the thread.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace MyLib2018.DebugAssistant
{
    public class Udp : InternetInterface
    {
        /// <summary>
        /// 程序运行标志
        /// </summary>
        public bool RunFlag { get; set; }
        /// <summary>
        /// UDP的Socket客户端
        /// </summary>
        private UdpClient UdpSocket = null;
        private Thread ReceiveThread = null;
        public Udp(string ip, int port)
        {
            // Binding throws if the port is already taken, and in that case no thread is started.
            UdpSocket = new UdpClient(new IPEndPoint(IPAddress.Any, port)); 
            // Set before the thread starts, since the loop runs only while it is true.
            RunFlag = true;
            ReceiveThread = new Thread(Receive);
            ReceiveThread.IsBackground = true;
            ReceiveThread.Start(UdpSocket);
        }

        /// <summary>
        /// 类实例销毁把已新建的对象进行销毁
        /// </summary>
        ~Udp()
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
        /// 断开连接，销毁对象
        /// </summary>
        public void Distroy()
        {
            RunFlag = false;
            if (UdpSocket != null)
            {
                UdpSocket.Close();
                UdpSocket = null;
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
        public void SendData(string ip,int port,byte[]buffer)
        {
            if (UdpSocket == null)
                return;
            // IPAddress.Parse throws on malformed text; each call can go to a different peer.
            IPEndPoint p = new IPEndPoint(IPAddress.Parse(ip), port);
            UdpSocket.Send(buffer, buffer.Length, p);         
            SendCount += buffer.Length;
            ShowSendCount?.Invoke(SendCount);
        }

        /// <summary>
        /// 接收数据的方法
        /// </summary>
        /// <param name="obj"></param>
        private void Receive(Object obj)
        {
            UdpClient udpClient = obj as UdpClient;
            // After Distroy closes the socket, Receive throws; the catch swallows the error, and
            // the cleared RunFlag ends the loop.
            while (RunFlag)
            {
                try
                {
                    IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
                    // Receive fills endPoint with the sender and returns one whole datagram, so no
                    // copy or length trimming is needed.
                    byte[] recBuf = udpClient.Receive(ref endPoint);
                    ReceiveCount += recBuf.Length;
                    ShowReceiveCount?.Invoke(ReceiveCount);
                    IpPortMsgShow(endPoint.Address.ToString(), endPoint.Port, recBuf);
                }
                catch { }
            }
        }

    }
}
