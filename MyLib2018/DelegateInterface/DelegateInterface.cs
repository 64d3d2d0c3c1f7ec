/*
 * Groups the callback delegate types that the network classes and forms use to pass counts,
 * received data, client lists, messages and relay states between worker threads and the UI.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.Sockets;
using MyLib2018.BasicClass;

namespace MyLib2018.DelegateInterface
{
    public class DelegateInterface
    {
        /// <summary>
        /// 数据长度
        /// </summary>
        /// <param name="num"></param>
        public delegate void DelageteInt2CallbackInterface(int num);
        /// <summary>
        /// 有数据到来时回调显示。注意这是一个多线程方法
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="recBuf"></param>
        public delegate void DelegateIpPortMsgShow(string ip, int port, byte[] recBuf);
        /// <summary>
        /// 接收到的ClientSocket字典
        /// </summary>
        /// <param name="dicClient"></param>
        public delegate void DelegateShowDictionary(Dictionary<string, Socket> dicClient);

        /// <summary>
        /// TcpServer passes the IP of a disconnected client through this type as RemoveIp2ComboBox.
        /// </summary>
        public delegate void DelegateShowMsg(string msg);

        public delegate void Delagete2List(List<RelayState> lists);

        public delegate void Delagete2ListBool(List<bool> lists);

        public delegate void Delagete2DataGridView(DataGridView dgv);

        public delegate void DelegateClearSelected();
    }
}
