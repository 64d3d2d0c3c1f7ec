/*
 * Lets a desktop tool find and configure networked devices that speak AT commands over UDP. Each
 * request goes to _radioIP on port 5000 as "<target MAC>,<local MAC>,AT...\r\n" through the shared
 * udp client. One background thread receives every reply on that same client. The shared exeStatus
 * field links each reply to the request that caused it, so every send method sets it before the
 * packet leaves. Replies are routed by exeStatus: in RADIO they fill the discovered-device
 * dictionary, and otherwise ProssData walks fixed read and write chains, handing values to and
 * from the UI through the static delegates.
 */
using System;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;
using MyLib2018;
namespace MyLib2018
{
    /// <summary>
    /// Holds one device's parameters as strings, with cKPParamGet holding values read back from a
    /// device.
    /// </summary>
    public class CKPParam
    {
        public string ip;
        public string dhcpEnable;
        public string gateWay;
        public string mask;
        public string mac;
        public string model;
        public string port;
        public string dynPort;
        public string dip;
        public string dport;
        public string GangCon;
        public string kpKeep;
        public string LinkStat;
        public string dnsen;
        public string doMainName;
        public string dnsip;
        public string dnsGetIp;
        public string heart;
        public string thearTDT;
        public string tcpReg;
        public string usrReg;
        public string name;
        public string time;
        public string timesw;
        public CKPParam()
        {
            this.ip = "";
            this.dhcpEnable = "";
            this.gateWay = "";
            this.mask = "";
            this.mac = "";
            this.model = "";
            this.port = "";
            this.dynPort = "";
            this.dip = "";
            this.dnsen = "";
            this.doMainName = "";
            this.dnsip = "";
            this.dnsGetIp = "";
            this.heart = "";
            this.thearTDT = "";
            this.tcpReg = "";
            this.usrReg = "";
            this.name = "";
            this.time = "";
            this.timesw = "";
        }
    }
    public class CNetMomitor
    {
        public delegate void QueryDelegate();
        /// <summary>
        /// Called with null, a delegate of this type returns the current value to send (as
        /// SendSetCmd does); called with a parsed reply value, it shows that value (as AskGetCmd
        /// does).
        /// </summary>
        public delegate string SetGetDelegate(string val = null);
        public delegate void Showdgv(string mac);
        public delegate void ControlDelegate(bool flag = false);   //委托需要修改的控件Enable状态的方法
        /// <summary>
        /// Pause in milliseconds between a write reply and the next write command in ProssData's
        /// set chain.
        /// </summary>
        public static int dlyTimems = 250;
        public static int readDkyTimems = 100;
        /// <summary>
        /// Bound to port 0, so the OS picks the local port. Commands are sent and replies received
        /// on this one socket, so replies come back to it.
        /// </summary>
        public static UdpClient udp = new UdpClient(0);
        public static string _currSelectMac = "";
        /// <summary>
        /// Destination for every command packet; all sends use this address, not the ip arguments.
        /// </summary>
        public static string _radioIP = "255.255.255.255";
        public static Thread _clientRecThread = null;
        public static CSimpleNetInfo csni = new CSimpleNetInfo();
        /// <summary>
        /// Written by RadioAT, SendGetCmd and SendSetCmd, and read by the receive thread to decide
        /// what an incoming reply means.
        /// </summary>
        public static BasicEnum.enExeStatus exeStatus = BasicEnum.enExeStatus.FREE;
        public static BasicEnum.enSoftSystemType softSystemType = BasicEnum.enSoftSystemType.UpgradeFirmware433Soft;
        /// <summary>
        /// Devices found during discovery, keyed by the 17-character MAC cut from each reply, so a
        /// device answering twice is stored once.
        /// </summary>
        public static Dictionary<string, CDeviceInfo> _dicCDviceInfo = new Dictionary<string, CDeviceInfo>();
        public static List<CDeviceInfo> listDevice = new List<CDeviceInfo>(); //存储探测到的设备列表信息
        public static bool extFlag = true;
        public static bool queryOneFlag = false;
        public static CKPParam cKPParamGet = new CKPParam();
        public static CKPParam cKPParamSet = new CKPParam();
        public static int readAllTimeSwFlag = 0;
        public static int timeSwCh = 0;
        #region  委托方法  组件显示    各种功能， 显示设备列表--》委托主界面的显示DgvShow
        public static Showdgv ShowdgvDeviceList = null;
        public static Showdgv DisplayMsg = null;
        #endregion

        #region 网关设置  显示设置

        #region  设置类方法
        public static SetGetDelegate SetGetGateWay = null;
        public static SetGetDelegate SetGetMask = null;
        public static SetGetDelegate SetGetIP = null;
        public static SetGetDelegate SetGetPort = null;
        public static SetGetDelegate SetGetDHCP = null;
        public static SetGetDelegate SetGetDynPort = null;
        public static SetGetDelegate SetGetModel = null;
        public static SetGetDelegate SetGetDNSEN = null;
        public static SetGetDelegate SetGetPingIP = null;
        public static SetGetDelegate SetGetDPort = null;
        public static SetGetDelegate SetGetGangCon = null;
        public static SetGetDelegate SetGetKpkeep = null;
        public static SetGetDelegate SetGetLinkStat = null;
        public static SetGetDelegate SetGetName = null;
        public static SetGetDelegate SetGetTcpreg = null;
        public static SetGetDelegate SetGetUsrreg = null;
        public static SetGetDelegate GetTimeSW = null;
        public static SetGetDelegate SetTimeSW = null;
        public static SetGetDelegate GetTimeSW2 = null;
        public static SetGetDelegate SetTimeSW2 = null;

        public static SetGetDelegate SetGetHeart = null;
        public static SetGetDelegate SetGetTHearTDT = null;
        public static SetGetDelegate SetGetTime = null;
        public static SetGetDelegate SetGetOCMOD = null;
        public static SetGetDelegate SetGetUART = null;
        public static SetGetDelegate SetGetUARTMod = null;
        public static SetGetDelegate SetGetWID = null;
        public static SetGetDelegate SetGetPingParam = null;
        public static SetGetDelegate SetGetTimeSw = null;
        public static SetGetDelegate SetGetTimeSw2 = null;

        public static QueryDelegate QueryTimeSw = null;
        public static QueryDelegate QueryTimeSw2 = null;
        #endregion
        #endregion


        #region enable控制  tab选项卡的控制
        public static ControlDelegate controlsEnable = null;
        public static ControlDelegate ResetControls = null;

        #endregion
        /// <summary>
        /// Returns the MAC of the adapter whose description matches sni, formatted with colons; if
        /// no adapter matches, the all-zero default string is returned.
        /// </summary>
        public static string GetLocalMAC(CSimpleNetInfo  sni)
        {
            string mac = "00:00:00:00:00:00";
            foreach (NetCardInfo netCardInfo in CReadNetCard._nciList)
            {
                if (sni.Description == netCardInfo.adapter.Description)
                {
                    // Taken as 12 hex characters without separators, e.g. "001A2B3C4D5E" becomes
                    // "00:1A:2B:3C:4D:5E" after the six Substring pairs below.
                    string str = netCardInfo.adapter.GetPhysicalAddress;
                    mac = str.Substring(0, 2) + ":" + str.Substring(2, 2) + ":" + str.Substring(4, 2) + ":" + str.Substring(6, 2) + ":" + str.Substring(8, 2) + ":" + str.Substring(10, 2);
                    break;
                }
            }
            return mac;

        }


        #region 探测数据方法
        public static void ClearDicCDviceInfo()
        {
            if (_dicCDviceInfo.Count > 0)
                _dicCDviceInfo.Clear();
        }
        /// <summary>
        /// Extracts the value between the first ':' and the first '\r' that follow the first '+'.
        /// For "...+NAME:dev1\r\n" this gives "dev1". It returns empty if there is no '+' or no
        /// ':', or if the '\r' comes before the ':'.
        /// </summary>
        public static string GetStringVal(string recCmd)
        {
            int plusIndex = recCmd.IndexOf('+');
            if (plusIndex < 0)
                return string.Empty;
            string str = recCmd.Substring(plusIndex);
            int colonIndex = str.IndexOf(':');
            int crIndex = str.IndexOf('\r');
            if (colonIndex < 0 || crIndex <= colonIndex)
                return string.Empty;
            str = str.Substring(colonIndex + 1, crIndex - colonIndex - 1);
            return str;
        }
        /// <summary>
        /// Starts the receive loop only once, since the thread reference is kept in
        /// _clientRecThread. As a background thread, it does not keep the process alive on exit.
        /// </summary>
        public static void CreateRecThread()
        {
            if (_clientRecThread == null)
            {
                _clientRecThread = new Thread(ClientRecThread);
                _clientRecThread.IsBackground = true;
                _clientRecThread.Start();
            }
        }
        public static void ClientRecThread()
        {
            // Receive fills this with the sender's address, which is then passed on as the device
            // IP.
            IPEndPoint ipe = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] bytes = null;
                try
                {
                    bytes = udp.Receive(ref ipe);
                }
                catch (SocketException)
                {
                    continue;   // 接收出错（如发往无人监听端口后的连接重置）时继续接收
                }
                string recCmd = MyConvert.ByteArrayToString(bytes);
                // A reply must hold at least 18 characters so that Substring(1,17) can take the
                // MAC after the leading '<'.
                if (recCmd == null || recCmd.Length < 18)
                    continue;
                string mac = recCmd.Substring(1,17);
                // During discovery only three reply kinds are acted on. "OK\r\n" is tested first,
                // so a reply that contains it is treated as a discovery answer even if it also
                // carries +NAME: or +PINGSTAT:.
                if (exeStatus == BasicEnum.enExeStatus.RADIO)
                {
                    if (recCmd.Contains("OK\r\n"))
                    {
                        // Registers the device and then asks it for its name. The name reply in
                        // turn triggers a PINGSTAT request, giving the chain AT, then NAME, then
                        // PINGSTAT for each device.
                        AskRadioAT(recCmd, mac, ipe.Address.ToString());
                        Thread.Sleep(10);
                        GetDeviceName(mac, ipe.Address.ToString());
                    }
                    else if (recCmd.Contains("+NAME:"))
                    { 
                        Thread.Sleep(10);
                        AskGetDeviceName(recCmd, mac);
                    }
                    else if (recCmd.Contains("+PINGSTAT:"))
                    {
                        AskGetLinkStat(recCmd, mac);
                    }
                }
                else
                {
                    ProssData(mac, ipe.Address.ToString(), recCmd);                   
                }      
            }
        }
        /// <summary>
        /// State machine driven by exeStatus. The read chain goes DHCP, GATEWAY, MASK, IP, PINGIP,
        /// NAME, PINGPARAM, and each reply shows its value and then sends the next query, which
        /// moves exeStatus on. The write chain begins at SETDHCPASK and goes GATEWAY, MASK, IP,
        /// PINGIP, NAME, PINGPARAM, waiting dlyTimems after each reply. It then restarts the read
        /// chain from DHCP, so the UI shows what the device now holds.
        /// </summary>
        public static void ProssData(string mac, string ip, string recCmd)
        {
            switch (exeStatus)
            {
                case BasicEnum.enExeStatus.GETDHCPASK:
                    // These delegates are called with no null check, so both must be assigned
                    // before a GETDHCPASK reply arrives.
                    controlsEnable(true);
                    ResetControls(false);
                    AskGetCmd(recCmd, "+DHCP:", SetGetDHCP);
                    SendGetCmd(mac, ip, "AT+GATEWAY=?\r\n", BasicEnum.enExeStatus.GETGATEWAYASK);
                    break;
                case BasicEnum.enExeStatus.GETGATEWAYASK:
                    AskGetCmd(recCmd, "+GATEWAY:", SetGetGateWay);
                    SendGetCmd(mac, ip, "AT+MASK=?\r\n", BasicEnum.enExeStatus.GETMASKASK);
                    break;
                case BasicEnum.enExeStatus.GETMASKASK:
                    AskGetCmd(recCmd, "+MASK:", SetGetMask);
                    SendGetCmd(mac, ip, "AT+IP=?\r\n", BasicEnum.enExeStatus.GETIPASK);
                    break;
                case BasicEnum.enExeStatus.GETIPASK:
                    AskGetCmd(recCmd, "+IP:", SetGetIP);
                    SendGetCmd(mac, ip, "AT+PINGIP=?\r\n", BasicEnum.enExeStatus.GETDIPASK);
                    break;
                case BasicEnum.enExeStatus.GETDIPASK:
                    AskGetCmd(recCmd, "+PINGIP:", SetGetPingIP);
                    SendGetCmd(mac, ip, "AT+NAME=?\r\n", BasicEnum.enExeStatus.GETNAMEASK);
                    break;
                case BasicEnum.enExeStatus.GETNAMEASK:
                    AskGetCmd(recCmd, "+NAME:", SetGetName);
                    SendGetCmd(mac, ip, "AT+PINGPARAM=?\r\n", BasicEnum.enExeStatus.GETPINGPARAM);
                    break;
                // End of the read chain: nothing further is sent, and exeStatus stays GETPINGPARAM
                // until the next command.
                case BasicEnum.enExeStatus.GETPINGPARAM:
                    AskGetCmd(recCmd, "+PINGPARAM:", SetGetPingParam);
                    break; 
                case BasicEnum.enExeStatus.GETLINKSTATASK:
                    AskGetCmd(recCmd, "+PINGSTAT:", SetGetLinkStat);
                    break;
                case BasicEnum.enExeStatus.GETTIMESWASK:
                    AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw);
                    break;
                case BasicEnum.enExeStatus.GETTIMESW2ASK:
                    AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw2);
                    break;
                case BasicEnum.enExeStatus.SETDHCPASK:
                    // Values for each write step come from the UI through the matching SetGet
                    // delegate at send time, not from cKPParamSet.
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    // This five-argument call binds to the first SendSetCmd overload, because C#
                    // prefers the candidate that needs no default parameter filled in.
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETGATEWAYASK, "GATEWAY", SetGetGateWay);
                    break;
                case BasicEnum.enExeStatus.SETGATEWAYASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETMASKASK, "MASK", SetGetMask);
                    break;
                case BasicEnum.enExeStatus.SETMASKASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETIPASK, "IP", SetGetIP);
                    break;
                case BasicEnum.enExeStatus.SETIPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETDIPASK, "PINGIP", SetGetPingIP);
                    break;
                case BasicEnum.enExeStatus.SETDIPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETNAMEASK, "NAME", SetGetName);
                    break;
                case BasicEnum.enExeStatus.SETNAMEASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETPINGPARAM, "PINGPARAM", SetGetPingParam);
                    break;
                case BasicEnum.enExeStatus.SETPINGPARAM:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendGetCmd(_currSelectMac, _radioIP, "AT+DHCP=?\r\n", BasicEnum.enExeStatus.GETDHCPASK);
                    break;
                // Restore-defaults, reset and manual-send replies are only echoed. After a
                // restore-defaults reply, the code waits 2000 ms and then rereads all settings
                // starting with DHCP.
                case BasicEnum.enExeStatus.DEFAULTASK:
                case BasicEnum.enExeStatus.RSTASK:
                case BasicEnum.enExeStatus.MANUALSENDASK:
                    AskSendSetCmd(recCmd);
                    if (exeStatus == BasicEnum.enExeStatus.DEFAULTASK)
                    {
                        Thread.Sleep(2000);
                        SendGetCmd(_currSelectMac, _radioIP, "AT+DHCP=?\r\n", BasicEnum.enExeStatus.GETDHCPASK);
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Starts discovery by sending a plain AT to _radioIP with the all-zero string as the
        /// target MAC. exeStatus is set to RADIO before sending, so the replies are routed to the
        /// discovery handlers.
        /// </summary>
        public static void RadioAT()
        {
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            exeStatus = BasicEnum.enExeStatus.RADIO;
            string strmsg = "<" + "00:00:00:00:00:00" + ">,<" + GetLocalMAC(csni) + ">,AT\r\n";
            byte[] btxData = MyConvert.StringToByteArray(strmsg);
            udp.Send(btxData, btxData.Length, ipe);            
        }
        /// <summary>
        /// Reads channel 1 of TIMESW. Only whether atCmd is null matters: null sends
        /// "AT+TIMESW=1,1?" and routes the reply to SetGetTimeSw, while any other value sends
        /// "AT+TIMESW=1,3?" and routes it to SetGetTimeSw2.
        /// </summary>
        public static void ReadTimeSw(string atCmd = null)
        {
            timeSwCh = 1;
            if(atCmd == null) SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",1?\r\n", BasicEnum.enExeStatus.GETTIMESWASK);
            else SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",3?\r\n", BasicEnum.enExeStatus.GETTIMESW2ASK);
        }

        public static void AskRadioAT(string recCmd, string mac, string ip)
        {
            //recCmd= AT\r\n<<<<<<+ST:OK\r\n
            if (recCmd.Contains("OK\r\n"))
            {
                // A device is added and the grid refreshed only on its first reply. Name, version
                // and link state start as placeholders until the later replies fill them in.
                if (!_dicCDviceInfo.ContainsKey(mac))
                {
                    CDeviceInfo cfi = new CDeviceInfo();
                    cfi.MAC = mac;
                    cfi.IP = ip;
                    cfi.Ver = " ";
                    cfi.DeviceName = " ";
                    cfi.linkStat = null;
                    if (!_dicCDviceInfo.ContainsKey(mac))
                        _dicCDviceInfo.Add(mac, cfi);
                    ShowdgvDeviceList(mac);
                }
            }
        }
        /// <summary>
        /// Asks the given device for its name during discovery. exeStatus is not changed, so the
        /// reply is still handled under RADIO.
        /// </summary>
        public static void GetDeviceName(string mac, string ip)
        {
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string strmsg = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+NAME=?\r\n";
            byte[] btxData = MyConvert.StringToByteArray(strmsg);
            udp.Send(btxData, btxData.Length, ipe);
        }
        /// <summary>
        /// During discovery this stores the name on the known device and then requests its link
        /// state. The PINGSTAT request keeps exeStatus at RADIO, so no message is echoed. Outside
        /// discovery, the name goes to cKPParamGet and the UI.
        /// </summary>
        public static void AskGetDeviceName(string recCmd, string mac)
        {            
            if (exeStatus == BasicEnum.enExeStatus.RADIO)
            {                
                // Replies from a MAC that never answered the initial AT are ignored.
                if (!_dicCDviceInfo.ContainsKey(mac))
                    return;
                _dicCDviceInfo[mac].DeviceName = GetStringVal(recCmd);
                SendGetCmd(mac, _radioIP, "AT+PINGSTAT=?\r\n", BasicEnum.enExeStatus.RADIO);
                ShowdgvDeviceList(mac); 
            }
            else
            {                
                if (recCmd.Contains("+NAME:"))
                {
                    cKPParamGet.name = GetStringVal(recCmd);
                    SetGetName(cKPParamGet.name);
                }
                else
                {
                }
            }  
        }
        /// <summary>
        /// Stores the parsed PINGSTAT value on the discovered device and refreshes its grid row;
        /// unknown MACs are ignored.
        /// </summary>
        public static void AskGetLinkStat(string recCmd, string mac)
        {            
            if (!_dicCDviceInfo.ContainsKey(mac))
                return;            
            _dicCDviceInfo[mac].linkStat = GetStringVal(recCmd);            
            ShowdgvDeviceList(mac);            
        }
        /// <summary>
        /// Sends the user's text as typed after the MAC header; the reply is only echoed, through
        /// the MANUALSENDASK branch of ProssData.
        /// </summary>
        public static void ManualSendAtCmd(string atCmd)
        {
          
            SendGetCmd(_currSelectMac, _radioIP, atCmd, BasicEnum.enExeStatus.MANUALSENDASK);
        }
        /// <summary>
        /// Builds "&lt;mac&gt;,&lt;local MAC&gt;,atCmd" and sends it to _radioIP:5000, so atCmd
        /// must already end in "\r\n". exeStatus is assigned before Send, so a quick reply is
        /// already matched to this request. Discovery traffic (RADIO) is not echoed to DisplayMsg.
        /// </summary>
        public static void SendGetCmd(string mac, string ip, string atCmd, BasicEnum.enExeStatus stat)
        {
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string strmsg = "<" + mac + ">,<" + GetLocalMAC(csni) + ">," + atCmd;
            byte[] btxData = MyConvert.StringToByteArray(strmsg);
            exeStatus = stat;
            if (stat != BasicEnum.enExeStatus.RADIO)
                if (DisplayMsg != null)
                    DisplayMsg(atCmd);
            udp.Send(btxData, btxData.Length, ipe);
        }
        /// <summary>
        /// Echoes the reply from just after its first comma with a six-space indent. For "&lt;dev
        /// MAC&gt;,&lt;local MAC&gt;,..." the echo starts at "&lt;local MAC&gt;"; with no comma,
        /// IndexOf gives -1 and the whole reply is shown. The parsed value is passed on only if the
        /// reply contains JudgeStr.
        /// </summary>
        public static void AskGetCmd(string recCmd, string JudgeStr, SetGetDelegate showDisplay)
        {
            if(DisplayMsg != null)
                DisplayMsg("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));
            //AT+MASK=?   +ST:?<<<<<+ST:?\r\n+MASK:255.255.255.0
            if (recCmd.Contains(JudgeStr))
            {
                string val = GetStringVal(recCmd);
                if (showDisplay != null)
                    showDisplay(val);
            }
            else
            {             
            }
        }
        public static void SendSetCmd(string mac, string ip, BasicEnum.enExeStatus stat, string atCmd, SetGetDelegate getParam)
        {
            exeStatus = stat;
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            //AT+GATEWAY=10.80.20.1?\r\n
            string strmsg = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam(null)+ "\r\n";
            byte[] btxData = MyConvert.StringToByteArray(strmsg);
            DisplayMsg(strmsg.Substring(strmsg.IndexOf('T') - 1, strmsg.Length - (strmsg.IndexOf('T') - 1)));
            udp.Send(btxData, btxData.Length, ipe);           
        }
        /// <summary>
        /// Same as the overload above, but forwards action to getParam, so the delegate can return
        /// a value chosen by that argument.
        /// </summary>
        public static void SendSetCmd(string mac, string ip, BasicEnum.enExeStatus stat, string atCmd, SetGetDelegate getParam, string action=null)
        {
            exeStatus = stat;
            IPEndPoint ipe = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            //AT+GATEWAY=10.80.20.1?\r\n
            string strmsg = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam(action) + "\r\n";
            byte[] btxData = MyConvert.StringToByteArray(strmsg);
            DisplayMsg(strmsg.Substring(strmsg.IndexOf('T') - 1, strmsg.Length - (strmsg.IndexOf('T') - 1)));
            udp.Send(btxData, btxData.Length, ipe);
        }
        /// <summary>
        /// Only echoes the reply text after its first comma; whether it contains "OK\r\n" changes
        /// nothing, and the chain in ProssData moves on either way.
        /// </summary>
        public static void AskSendSetCmd(string recCmd)
        {
            DisplayMsg("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));
            if (recCmd.Contains("OK\r\n"))//AT+AT+GATEWAY=10.80.20.1?\r\n<<<<<<+ST:OK\r\n
            {
                
            }
            else
            {
             
            }
        }
        #endregion
    }
}
