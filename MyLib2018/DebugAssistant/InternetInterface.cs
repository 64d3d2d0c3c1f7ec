/*
 * Sets out what a network link must provide for the debug tools. It has a run flag, send and
 * receive counters with callbacks that show them, and a callback that shows IP and port details.
 * It also has SendData to a given address and port, and Distroy to shut the link down.
 */
using MyLib2018.DelegateInterface;
using MyLib2018.BasicEnum;

namespace MyLib2018.DebugAssistant
{
    public interface InternetInterface
    {
        // 运行标志位
        bool RunFlag { get; set; }
        // ip及端口信息显示事件
        DelegateInterface.DelegateInterface.DelegateIpPortMsgShow IpPortMsgShow { get; set; }
        // 发送数据
        int SendCount { get; set; }
        // 接收数据
        int ReceiveCount { get; set; }
        // 接收总数
        DelegateInterface.DelegateInterface.DelageteInt2CallbackInterface ShowReceiveCount { get; set; }
        // 发送总数
        DelegateInterface.DelegateInterface.DelageteInt2CallbackInterface ShowSendCount { get; set; }
        void SendData(string ip, int port, byte[] buffer);
        void Distroy();
    }
}
