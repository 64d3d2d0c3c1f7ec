/*
 * Chooses and owns one network endpoint for the debugging tool. Start builds a TCP server, TCP
 * client or UDP object behind the shared InternetInterface and hands it the display and counter
 * callbacks, and Stop tears it down. Start has to run before Stop, because Stop uses TcpIp
 * directly.
 */
using System.Net.Sockets;
using MyLib2018.BasicEnum;
using MyLib2018.DelegateInterface;

namespace MyLib2018.DebugAssistant
{
    public class DebuggingAssistant
    {
        public DebugMode Mode = DebugMode.TCP_Server;
        /// <summary>
        /// 通讯Socket对象
        /// </summary>
        public Socket CommSocket = null;
        /// <summary>
        /// 交互接口
        /// </summary>
        public InternetInterface TcpIp = null;
        /// <summary>
        /// 数据接收到时，主程序显示ip、端口、数据的监听
        /// </summary>
        public DelegateInterface.DelegateInterface.DelegateIpPortMsgShow IpPortMsgShow { set; get; }
        /// <summary>
        /// 接收数据计数
        /// </summary>
        public DelegateInterface.DelegateInterface.DelageteInt2CallbackInterface ShowReceiveCount { get; set; }
        /// <summary>
        /// 发送数据计数
        /// </summary>
        public DelegateInterface.DelegateInterface.DelageteInt2CallbackInterface ShowSendCount { get; set; }
        /// <summary>
        /// 传入功能和地址信息，实例化对象
        /// </summary>
        /// <param name="index"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        public void Start(int index, string ip, int port)
        {
            // Index 0, 1 and 2 select TCP server, TCP client and UDP; any other index creates
            // nothing, and the wiring below then goes to whatever TcpIp already holds.
            switch (index)
            {
                case 0://TCP_Server
                    TcpIp = new TcpServer(port, CommSocket);
                    break;
                case 1://TCP_Client
                    TcpIp = new TcpClient(ip, port); 
                    break;
                case 2://UDP
                    TcpIp = new Udp(ip, port);
                    break;
            }
            // The callbacks are copied at this moment, so later changes to this class's properties
            // do not reach the running object.
            TcpIp.IpPortMsgShow = IpPortMsgShow;
            TcpIp.ShowReceiveCount = ShowReceiveCount;
            TcpIp.ShowSendCount = ShowSendCount;
        }

        /// <summary>
        /// 销毁对象
        /// </summary>
        /// <param name="index"></param>
        public void Stop(int index)
        {
            TcpIp.Distroy();
            TcpIp = null;
        }


    }
}
