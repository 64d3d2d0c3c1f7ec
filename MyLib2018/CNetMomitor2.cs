/*
 * Talks to network devices over one shared UDP socket by sending text AT commands to port 5000 of
 * _radioIP, each framed as "<target MAC>,<local MAC>,command\r\n", and handles every reply on one
 * background receive thread. A discovery pass started by RadioAT broadcasts AT, then asks each
 * answering device for its name and ping status and fills _dicCDviceInfo. Outside discovery, the
 * static exeStatus works as a state machine: each send records which reply is expected next, and
 * ProssData uses it to parse that reply, hand the value to a UI delegate and send the next command
 * of a read or write chain. All state is static and shared between the calling thread and the
 * receive thread, and several delegates are invoked without a null check, so they must be assigned
 * before the chains run.
 */
using System;
using System.Windows.Forms;
using System.Net;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace MyLib2018
{
    public class CNetMomitor2
    {
        /// <summary>
        /// Coordinates time-switch reads with the read chain: GETSTACHASK sets TimeReadEn,
        /// GETTIMEASK and a PINGSTAT reply outside GetSetState set TimeReadOUT, and ClearTimeRead
        /// returns it to GetSetState.
        /// </summary>
        public static TimeReadState timeRead = TimeReadState.GetSetState;

        /// <summary>
        /// Pause in milliseconds before each next command in the write chain, taken after the
        /// previous step's reply has been echoed.
        /// </summary>
        public static int dlyTimems = 250;
        public static int readDkyTimems = 100;
        /// <summary>
        /// Bound to port 0, so the system picks a free local port; the same socket sends every
        /// command and is read by ClientRecThread, so replies arrive on that port.
        /// </summary>
        public static UdpClient udp = new UdpClient(0);

        /// <summary>
        /// Target MAC for the write chain, the DEFAULTASK re-read, ReadTimeSw and ManualSendAtCmd.
        /// </summary>
        public static string _currSelectMac = "";
        /// <summary>
        /// Destination address of every send, always on port 5000; by default the limited broadcast
        /// address.
        /// </summary>
        public static string _radioIP = "255.255.255.255";

        public static Thread _clientRecThread = null;
        /// <summary>
        /// Identifies the local adapter by Description; GetLocalMAC uses it to fill the source MAC
        /// field of each frame.
        /// </summary>
        public static CSimpleNetInfo csni = new CSimpleNetInfo();

        /// <summary>
        /// Written by each send before its datagram goes out and read by the receive thread to
        /// decide how the next reply is treated.
        /// </summary>
        public static BasicEnum.enExeStatus exeStatus = BasicEnum.enExeStatus.FREE;
        public static BasicEnum.enSoftSystemType softSystemType = BasicEnum.enSoftSystemType.UpgradeFirmware433Soft;

        /// <summary>
        /// Devices found in discovery, keyed by the 17-character MAC text cut from each reply and
        /// filled by AskRadioAT.
        /// </summary>
        public static Dictionary<string, CDeviceInfo> _dicCDviceInfo = new Dictionary<string, CDeviceInfo>();

        public static List<CDeviceInfo> listDevice = new List<CDeviceInfo>();

        public static bool extFlag = true;
        public static bool queryOneFlag = false;

        /// <summary>
        /// Holds the last name read outside discovery mode, set in AskGetDeviceName.
        /// </summary>
        public static CKPParam cKPParamGet = new CKPParam();
        public static CKPParam cKPParamSet = new CKPParam();

        public static int readAllTimeSwFlag = 0;
        public static int timeSwCh = 0;

        /// <summary>
        /// Counts PINGIP slots 0 to 4 in both chains; the number sent is index plus 1, so PINGIP1
        /// to PINGIP5 are read or written.
        /// </summary>
        public static int pingIpIndex = 0;

        public delegate void Showdgv(string mac);

        #region"功能显示委托"
        /// <summary>
        /// Called with a MAC once discovery has stored that device's link status, to refresh the
        /// device list.
        /// </summary>
        public static Showdgv ShowdgvDeviceList = null;
        //显示操作描述
        public static Showdgv DisplayMsg = null;
        //显示提示信息
        public static Showdgv ShowMessage = null;
        #endregion

        #region"获取和显示委托"
        /// <summary>
        /// The SetGet delegates are used both ways: called with a reply value to show it, and
        /// called with no argument by SendSetCmd, which takes the return value as the value to
        /// write.
        /// </summary>
        public delegate string SetGetDelegate(string val = null);
        public delegate void ControlDelegate(bool flag = false);
        public delegate void QueryDelegate();

        public static SetGetDelegate SetGetGateWay = null;
        public static SetGetDelegate SetGetMask = null;
        public static SetGetDelegate SetGetIP = null;
        public static SetGetDelegate SetGetPort = null;
        public static SetGetDelegate SetGetDHCP = null;
        public static SetGetDelegate SetGetDynPort = null;
        public static SetGetDelegate SetGetModel = null;
        public static SetGetDelegate SetGetDNSEN = null;
        public static SetGetDelegate SetGetPingIP = null;
        public static SetGetDelegate SetGetPingStat = null;
        public static SetGetDelegate SetGetStaCh = null;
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
        public static SetGetDelegate SetGetPowRstSet = null;
        public static SetGetDelegate SetGetTimeSw = null;
        public static SetGetDelegate SetGetTimeSw2 = null;
        public static QueryDelegate QueryTimeSw = null;
        public static QueryDelegate QueryTimeSw2 = null;
        /// <summary>
        /// Called with true on each DHCP reply of the read chain, and ResetControls with false
        /// right after.
        /// </summary>
        public static ControlDelegate controlsEnable = null;
        public static ControlDelegate ResetControls = null;
        #endregion

        #region"发送、解析数据"
        /// <summary>
        /// 获取本机网卡MAC地址
        /// </summary>
        /// <param name="sni"></param>
        public static string GetLocalMAC(CSimpleNetInfo sni)
        {
            // Returned unchanged when no adapter in CReadNetCard._nciList has the same
            // Description, so CReadNetCard.GetNetworkInterfaceMessage must have run first for a
            // real MAC to be used.
            string localMac = "00:00:00:00:00:00";
            foreach (NetCardInfo nci in CReadNetCard._nciList)
            {
                if (sni.Description == nci.adapter.Description)
                {
                    string tmpMac = nci.adapter.GetPhysicalAddress;
                    // Inserts colons into the separator-less hex text, e.g. 001A2B3C4D5E becomes
                    // 00:1A:2B:3C:4D:5E; needs at least 12 characters or Substring throws.
                    localMac = tmpMac.Substring(0, 2) + ":" + tmpMac.Substring(2, 2) + ":" + tmpMac.Substring(4, 2) + ":" + tmpMac.Substring(6, 2) + ":" + tmpMac.Substring(8, 2) + ":" + tmpMac.Substring(10, 2);
                    // The first adapter with a matching Description wins.
                    break;
                }
            }
            return localMac;
        }

        public static void ClearDicCDviceInfo()
        {
            if (_dicCDviceInfo.Count > 0)
                _dicCDviceInfo.Clear();
        }

        #region"公共方法"
        public static string GetStringVal(string recCmd)
        {
            string val;
            // Searching from the '+' first skips the colons inside the two MAC fields.
            int plusIndex = recCmd.IndexOf('+');
            if (plusIndex < 0)
                return "";
            val = recCmd.Substring(plusIndex);
            int colonIndex = val.IndexOf(':');
            int crIndex = val.IndexOf('\r');
            // Catches a missing carriage return or a colon after it; with no colon at all,
            // colonIndex is -1 and the whole text from '+' up to the carriage return is returned.
            if (crIndex - colonIndex - 1 < 0)
                return "";
            val = val.Substring(colonIndex + 1, crIndex - colonIndex - 1);
            return val;
        }
        #endregion

        #region"进入动作"
        /// <summary>
        /// Starts the receive loop only once, since later calls find the thread field set; as a
        /// background thread it does not keep the process alive.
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
        public static void SetTimeRead2En()
        {
            timeRead = TimeReadState.TimeReadOUT;
        }
        /// <summary>
        /// Blocks the caller, polling every 10 ms, until timeRead holds GetSetState, TimeReadEn or
        /// TimeReadOUT, then resets it to GetSetState.
        /// </summary>
        public static void ClearTimeRead()
        {
            while (timeRead != TimeReadState.GetSetState && timeRead != TimeReadState.TimeReadEn && timeRead != TimeReadState.TimeReadOUT)
            {
                Thread.Sleep(10);
            }

            timeRead = TimeReadState.GetSetState;
        }

        public static void ClientRecThread()
        {
            // Receive overwrites this endpoint with each sender's address, which is passed on as
            // the device IP.
            IPEndPoint iep = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] rData = null;
                try
                {
                    // Blocks until a datagram arrives on the shared socket.
                    rData = udp.Receive(ref iep);
                }
                catch (SocketException)
                {
                    continue;   // 接收出错（如发往无人监听端口后的连接重置）时继续接收
                }
                string recCmd = MyConvert.ByteArrayToString(rData);
                // A reply must hold at least '<' plus a 17-character MAC; null or shorter text is
                // dropped.
                if (recCmd == null || recCmd.Length < 18)
                    continue;
                // Characters 1 to 17 are the first bracketed field, e.g. "<AA:BB:CC:DD:EE:FF>,..."
                // yields AA:BB:CC:DD:EE:FF.
                string mac = recCmd.Substring(1, 17);
                // In discovery exeStatus stays RADIO throughout, so the reply text decides the
                // step: OK adds the device and asks its name, a name reply records it and asks
                // PINGSTAT, and a PINGSTAT reply completes the device row.
                if (exeStatus == MyLib2018.BasicEnum.enExeStatus.RADIO)
                {
                    // Checked first, so a reply containing "OK\r\n" is treated as a discovery
                    // answer even if it also carries +NAME: or +PINGSTAT:.
                    if (recCmd.Contains("OK\r\n"))
                    {
                        AskRadioAT(recCmd, mac, iep.Address.ToString());
                        Thread.Sleep(10);
                        GetDeviceName(mac, iep.Address.ToString());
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
                    // Every other state goes to the step machine, with the sender's address as ip.
                    ProssData(mac, iep.Address.ToString(), recCmd);
                }
            }
        }

        /// <summary>
        /// Handles one reply by the state set by the send that asked for it, then usually sends the
        /// next command, which sets the next state. Read chain: DHCP, GATEWAY, MASK, IP, PINGIP1 to
        /// PINGIP5, PINGSTAT, then NAME, POWRSTSET, PINGPARAM and TIME. Write chain from
        /// SETDHCPASK: GATEWAY, MASK, IP, PINGIP1 to PINGIP5, NAME, PINGPARAM, POWRSTSET, TIME,
        /// then a fresh read from DHCP. States not listed are ignored.
        /// </summary>
        public static void ProssData(string mac, string ip, string recCmd)
        {
            switch (exeStatus)
            {
                #region"1.获取数据"

                // Both control delegates are called without a null check, so they must be assigned
                // before a read chain starts.
                case MyLib2018.BasicEnum.enExeStatus.GETDHCPASK:
                    //如果可请求一次，则激活按钮
                    controlsEnable(true);
                    ResetControls(false);

                    AskGetCmd(recCmd, "+DHCP:", SetGetDHCP);
                    // Read steps address the next query to the MAC that sent this reply; write
                    // steps use _currSelectMac instead.
                    SendGetCmd(mac, ip, "AT+GATEWAY=?\r\n", MyLib2018.BasicEnum.enExeStatus.GETGATEWAYASK);
                    break;

                case MyLib2018.BasicEnum.enExeStatus.GETGATEWAYASK:
                    AskGetCmd(recCmd, "+GATEWAY:", SetGetGateWay);
                    SendGetCmd(mac, ip, "AT+MASK=?\r\n", MyLib2018.BasicEnum.enExeStatus.GETMASKASK);
                    break;
                case MyLib2018.BasicEnum.enExeStatus.GETMASKASK:
                    AskGetCmd(recCmd, "+MASK:", SetGetMask);
                    SendGetCmd(mac, ip, "AT+IP=?\r\n", MyLib2018.BasicEnum.enExeStatus.GETIPASK);
                    break;
                case MyLib2018.BasicEnum.enExeStatus.GETIPASK:
                    AskGetCmd(recCmd, "+IP:", SetGetIP);
                    pingIpIndex = 0;
                    // Resets the slot counter, then asks for PINGIP1.
                    SendGetCmd(mac, ip, "AT+PINGIP" + (pingIpIndex + 1).ToString() + "=?\r\n", MyLib2018.BasicEnum.enExeStatus.GETDIPASK);
                    break;
                case MyLib2018.BasicEnum.enExeStatus.GETDIPASK:
                    AskGetCmd(recCmd, "+PINGIP", SetGetPingIP);
                    // E.g. after the PINGIP1 reply the index becomes 1 and PINGIP2 is asked; after
                    // the PINGIP5 reply it becomes 5 and the chain moves to PINGSTAT.
                    pingIpIndex++;
                    if (pingIpIndex < 5)
                        SendGetCmd(mac, ip, "AT+PINGIP" + (pingIpIndex + 1).ToString() + "=?\r\n", MyLib2018.BasicEnum.enExeStatus.GETDIPASK);
                    else
                    {
                        SendGetCmd(mac, ip, "AT+PINGSTAT=?\r\n", MyLib2018.BasicEnum.enExeStatus.GETPINGSTATASK);
                    }
                    break;
                case MyLib2018.BasicEnum.enExeStatus.GETPINGSTATASK:
                    AskGetCmd(recCmd, "+PINGSTAT:", SetGetPingStat);
                    // Only a plain parameter read continues to NAME; while a time read is in
                    // progress the chain stops here and timeRead is marked TimeReadOUT.
                    if (timeRead == TimeReadState.GetSetState)
                    {
                        SendGetCmd(mac, ip, "AT+NAME=?\r\n", MyLib2018.BasicEnum.enExeStatus.GETNAMEASK);
                    }
                    else
                    {
                        timeRead = TimeReadState.TimeReadOUT;
                    }
                    break;
                case MyLib2018.BasicEnum.enExeStatus.GETNAMEASK:
                    AskGetCmd(recCmd, "+NAME:", SetGetName);
                    SendGetCmd(mac, ip, "AT+POWRSTSET=?\r\n", MyLib2018.BasicEnum.enExeStatus.GETPOWRSTSETASK);
                    break;
                case MyLib2018.BasicEnum.enExeStatus.GETPOWRSTSETASK:
                    AskGetCmd(recCmd, "+POWRSTSET:", SetGetPowRstSet);
                    SendGetCmd(mac, ip, "AT+PINGPARAM=?\r\n", MyLib2018.BasicEnum.enExeStatus.GETPINGPARAM);
                    break;
                case MyLib2018.BasicEnum.enExeStatus.GETPINGPARAM:
                    AskGetCmd(recCmd, "+PINGPARAM:", SetGetPingParam);
                    SendGetCmd(mac, ip, "AT+TIME=?\r\n", MyLib2018.BasicEnum.enExeStatus.GETTIMEASK);
                    break;
                case MyLib2018.BasicEnum.enExeStatus.GETTIMEASK:
                    AskGetCmd(recCmd, "+TIME:", SetGetTime);
                    // The read chain ends here and marks timeRead as TimeReadOUT, which also lets
                    // a waiting ClearTimeRead return.
                    SetTimeRead2En();
                    break;
                // These single-query states only show the value and send nothing further.
                case MyLib2018.BasicEnum.enExeStatus.GETLINKSTATASK:
                    AskGetCmd(recCmd, "+PINGSTAT:", SetGetLinkStat);
                    break;
                case MyLib2018.BasicEnum.enExeStatus.GETSTACHASK:
                    AskGetCmd(recCmd, "+STACH1:", SetGetStaCh);
                    timeRead = TimeReadState.TimeReadEn;
                    break;
                case MyLib2018.BasicEnum.enExeStatus.GETTIMESWASK:
                    AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw);
                    break;
                case MyLib2018.BasicEnum.enExeStatus.GETTIMESW2ASK:
                    AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw2);
                    break;
                #endregion

                #region"2.设置数据"

                case MyLib2018.BasicEnum.enExeStatus.SETDHCPASK:
                    AskSendSetCmd(recCmd);
                    // Waits dlyTimems between a set reply and the next set command.
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, MyLib2018.BasicEnum.enExeStatus.SETGATEWAYASK, "GATEWAY", SetGetGateWay);
                    break;

                case MyLib2018.BasicEnum.enExeStatus.SETGATEWAYASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, MyLib2018.BasicEnum.enExeStatus.SETMASKASK, "MASK", SetGetMask);
                    break;

                case MyLib2018.BasicEnum.enExeStatus.SETMASKASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, MyLib2018.BasicEnum.enExeStatus.SETIPASK, "IP", SetGetIP);
                    break;

                case MyLib2018.BasicEnum.enExeStatus.SETIPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    pingIpIndex = 0;
                    SendSetCmd(_currSelectMac, _radioIP, MyLib2018.BasicEnum.enExeStatus.SETDIPASK, "PINGIP" + (pingIpIndex + 1).ToString(), SetGetPingIP);
                    break;
                case MyLib2018.BasicEnum.enExeStatus.SETDIPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    pingIpIndex++;
                    // Writes PINGIP1 to PINGIP5 with the same index scheme as the read chain, then
                    // moves on to NAME.
                    if (pingIpIndex < 5)
                        SendSetCmd(_currSelectMac, _radioIP, MyLib2018.BasicEnum.enExeStatus.SETDIPASK, "PINGIP" + (pingIpIndex + 1).ToString(), SetGetPingIP);
                    else
                    {
                        SendSetCmd(_currSelectMac, _radioIP, MyLib2018.BasicEnum.enExeStatus.SETNAMEASK, "NAME", SetGetName);
                    }
                    break;

                case MyLib2018.BasicEnum.enExeStatus.SETNAMEASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, MyLib2018.BasicEnum.enExeStatus.SETPINGPARAM, "PINGPARAM", SetGetPingParam);
                    break;
                case MyLib2018.BasicEnum.enExeStatus.SETPINGPARAM:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, MyLib2018.BasicEnum.enExeStatus.SETPOWRSTSETASK, "POWRSTSET", SetGetPowRstSet);
                    break;
                case MyLib2018.BasicEnum.enExeStatus.SETPOWRSTSETASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, MyLib2018.BasicEnum.enExeStatus.SETTIMEASK, "TIME", SetGetTime);
                    break;
                case MyLib2018.BasicEnum.enExeStatus.SETTIMEASK:
                    AskSendSetCmd(recCmd);
                    // After the last write the chain re-reads every parameter from DHCP onward.
                    if (ShowMessage != null)
                        ShowMessage("参数写入完成！");
                    Thread.Sleep(dlyTimems);
                    SendGetCmd(_currSelectMac, _radioIP, "AT+DHCP=?\r\n", MyLib2018.BasicEnum.enExeStatus.GETDHCPASK);

                    break;
                #endregion

                // One-shot commands: echo the reply and report success when it contains OK.
                case MyLib2018.BasicEnum.enExeStatus.SETWDGRESTARTASK:
                case MyLib2018.BasicEnum.enExeStatus.DEFAULTASK:
                case MyLib2018.BasicEnum.enExeStatus.RSTASK:
                case MyLib2018.BasicEnum.enExeStatus.MANUALSENDASK:
                    AskSendSetCmd(recCmd);

                    if (recCmd.Contains("OK") && ShowMessage != null)
                        ShowMessage("操作成功！");
                    // Only DEFAULTASK re-reads, after a 2-second wait, starting at DHCP.
                    if (exeStatus == MyLib2018.BasicEnum.enExeStatus.DEFAULTASK)
                    {
                        Thread.Sleep(2000);
                        SendGetCmd(_currSelectMac, _radioIP, "AT+DHCP=?\r\n", MyLib2018.BasicEnum.enExeStatus.GETDHCPASK);
                    }

                    break;
            }

        }
        #endregion

        #region"初始化"
        /// <summary>
        /// Starts discovery: waits for any time read to settle, switches exeStatus to RADIO and
        /// sends a bare AT to port 5000 of _radioIP with a target field of zeros.
        /// </summary>
        public static void RadioAT()
        {

            ClearTimeRead();


            IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            // Set before the send, so replies that arrive quickly are already routed in discovery
            // mode.
            exeStatus = BasicEnum.enExeStatus.RADIO;

            string atCmd = "<00:00:00:00:00:00>,<" + GetLocalMAC(csni) + ">,AT\r\n";
            byte[] bData = MyConvert.StringToByteArray(atCmd);
            udp.Send(bData, bData.Length, remoteEP);
        }


        /// <summary>
        /// Only whether atCmd is null matters: null asks "AT+TIMESW=1,1?" and expects GETTIMESWASK,
        /// anything else asks "AT+TIMESW=1,3?" and expects GETTIMESW2ASK.
        /// </summary>
        public static void ReadTimeSw(string atCmd = null)
        {
            timeSwCh = 1;
            if (atCmd == null)
                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",1?\r\n", MyLib2018.BasicEnum.enExeStatus.GETTIMESWASK);
            else
                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",3?\r\n", MyLib2018.BasicEnum.enExeStatus.GETTIMESW2ASK);

        }

        /// <summary>
        /// Adds a device the first time its MAC answers and keeps that first sender address;
        /// repeats for the same MAC are ignored. Version and name start as a single space and
        /// linkStat as null until later replies fill them.
        /// </summary>
        public static void AskRadioAT(string recCmd, string mac, string ip)
        {
            if (recCmd.Contains("OK\r\n"))
            {
                if (!_dicCDviceInfo.ContainsKey(mac))
                {
                    CDeviceInfo cdi = new CDeviceInfo();
                    cdi.MAC = mac;
                    cdi.IP = ip;

                    cdi.Ver = " "; cdi.DeviceName = " "; cdi.linkStat = null;
                    if (!_dicCDviceInfo.ContainsKey(mac)) _dicCDviceInfo.Add(mac, cdi);
                }
            }

        }

        /// <summary>
        /// Sends the name query directly, without changing exeStatus or echoing through DisplayMsg,
        /// so discovery mode is kept.
        /// </summary>
        public static void GetDeviceName(string mac, string ip)
        {

            IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);

            string atCmd = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+NAME=?\r\n";

            byte[] bData = MyConvert.StringToByteArray(atCmd);
            udp.Send(bData, bData.Length, remoteEP);

        }

        /// <summary>
        /// In discovery, records the name for a known MAC and asks that device for PINGSTAT while
        /// keeping exeStatus at RADIO; replies from unknown MACs are dropped. Outside discovery,
        /// stores the name in cKPParamGet and passes it to SetGetName, which is called without a
        /// null check.
        /// </summary>
        public static void AskGetDeviceName(string recCmd, string mac)
        {
            if (exeStatus == MyLib2018.BasicEnum.enExeStatus.RADIO)
            {
                if (!_dicCDviceInfo.ContainsKey(mac))
                    return;
                _dicCDviceInfo[mac].DeviceName = GetStringVal(recCmd);
                SendGetCmd(mac, _radioIP, "AT+PINGSTAT=?\r\n", MyLib2018.BasicEnum.enExeStatus.RADIO);
            }
            else
            {
                if (recCmd.Contains("+NAME:"))
                {
                    cKPParamGet.name = GetStringVal(recCmd);

                    SetGetName(cKPParamGet.name);
                }

            }
        }

        /// <summary>
        /// Last discovery step for a device: stores its link status and asks the UI to redraw that
        /// MAC's row; unknown MACs are ignored.
        /// </summary>
        public static void AskGetLinkStat(string recCmd, string mac)
        {
            if (!_dicCDviceInfo.ContainsKey(mac))
                return;
            _dicCDviceInfo[mac].linkStat = GetStringVal(recCmd);
            ShowdgvDeviceList(mac);
        }
        #endregion

        #region"发送　接收　显示"
        /// <summary>
        /// Appends the user's text as is, so it must already carry its AT prefix and line ending;
        /// the reply is handled as MANUALSENDASK.
        /// </summary>
        public static void ManualSendAtCmd(string atCmd)
        {
            SendGetCmd(_currSelectMac, _radioIP, atCmd, MyLib2018.BasicEnum.enExeStatus.MANUALSENDASK);
        }
        /// <summary>
        /// 用于读数据发送
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="ip"></param>
        /// <param name="atCmd"></param>
        /// <param name="stat"></param>
        public static void SendGetCmd(string mac, string ip, string atCmd, MyLib2018.BasicEnum.enExeStatus stat)
        {

            // The endpoint always uses _radioIP and port 5000, whatever ip is passed.
            IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);

            string getCmd = "<" + mac + ">,<" + GetLocalMAC(csni) + ">," + atCmd;

            byte[] bData = MyConvert.StringToByteArray(getCmd);

            // exeStatus changes before the datagram leaves, so the receive thread reads the reply
            // under the new state; setting it after the send could let a fast reply be parsed as
            // the old step.
            exeStatus = stat;

            // Discovery sends are not echoed to the log.
            if (stat != BasicEnum.enExeStatus.RADIO)
                if (DisplayMsg != null)
                    DisplayMsg(atCmd);
            udp.Send(bData, bData.Length, remoteEP);

        }

        /// <summary>
        /// 用于参数的解析和显示
        /// </summary>
        /// <param name="recCmd">读到的指令数据</param>
        /// <param name="JudgeStr">判断和指令数据解析所用字符</param>
        /// <param name="showDisplay">显示回调函数</param>
        public static void AskGetCmd(string recCmd, string JudgeStr, SetGetDelegate showDisplay)
        {

            // Echoes the reply from after its first comma, e.g. "<A>,<B>,+IP:x\r\n" shows
            // "<B>,+IP:x\r\n"; with no comma IndexOf gives -1 and the whole reply is shown.
            if (DisplayMsg != null)
                DisplayMsg("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));


            // The value is passed on only when the reply carries the expected tag; otherwise only
            // the echo happens, and ProssData still advances the chain.
            if (recCmd.Contains(JudgeStr))
            {
                string val = GetStringVal(recCmd);
                if (showDisplay != null)
                    showDisplay(val);
            }
        }
        /// <summary>
        /// 用于参数设置时的参数发送
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="ip"></param>
        /// <param name="stat"></param>
        /// <param name="atCmd"></param>
        /// <param name="getParam"></param>
        public static void SendSetCmd(string mac, string ip, MyLib2018.BasicEnum.enExeStatus stat, string atCmd, SetGetDelegate getParam)
        {
            // Set before building and sending, for the same reason as in SendGetCmd.
            exeStatus = stat;

            IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);

            // getParam() reads the value to write from the SetGet delegate, e.g. NAME with value
            // abc gives "<mac>,<local>,AT+NAME=abc\r\n"; the echo then starts one character before
            // the first 'T', the A of AT+, since hex MAC fields hold no T.
            string getCmd = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam() + "\r\n";

            byte[] bData = MyConvert.StringToByteArray(getCmd);

            //开启读取现在设置命令和显示
            DisplayMsg(getCmd.Substring(getCmd.IndexOf('T') - 1, getCmd.Length - (getCmd.IndexOf('T') - 1)));
            udp.Send(bData, bData.Length, remoteEP);

        }

        /// <summary>
        /// Same as the overload above but passes action to getParam; five-argument calls bind to
        /// the other overload, because C# prefers a candidate that needs no omitted optional
        /// argument.
        /// </summary>
        public static void SendSetCmd(string mac, string ip, MyLib2018.BasicEnum.enExeStatus stat, string atCmd, SetGetDelegate getParam, string action = null)
        {
            exeStatus = stat;

            IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);

            string getCmd = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam(action) + "\r\n";

            byte[] bData = MyConvert.StringToByteArray(getCmd);

            //开启读取现在设置命令和显示
            DisplayMsg(getCmd.Substring(getCmd.IndexOf('T') - 1, getCmd.Length - (getCmd.IndexOf('T') - 1)));

            udp.Send(bData, bData.Length, remoteEP);
        }

        /// <summary>
        /// Echoes a set reply from after its first comma; DisplayMsg is called here without a null
        /// check.
        /// </summary>
        public static void AskSendSetCmd(string recCmd)
        {

            DisplayMsg("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));
        }
        #endregion

        #endregion
    }
}
