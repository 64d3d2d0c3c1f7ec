/*
 * Configures devices over UDP. Every request is a frame of target MAC, local MAC and AT command,
 * sent from one shared UdpClient to _radioIP on port 5000, and a single background thread receives
 * all replies. The static exeStatus records what the last request expects. While exeStatus is
 * RADIO, ClientRecThread handles discovery replies itself; it hands all other replies to
 * ProssData. ProssData shows each reply, passes its value to a UI delegate and sends the next
 * command of a chain. Send methods set exeStatus before transmitting, so each reply is routed by
 * the state of the request it answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using MyLib2018.BasicEnum;

namespace MyLib2018
{
    public class SetTool
    {
        public delegate void Showdgv(string mac);
        public delegate string SetGetDelegate(string val=null);
        public delegate void TestResultDelegate();
        public delegate void ControlsEnableDelegate(bool flag = true);
        public delegate void DefaultDelegate(bool flag=true);

        /// <summary>
        /// In production mode, each device that answers discovery is written at once instead of
        /// having its name read.
        /// </summary>
        public static bool ProductionUse = false;            //生产使用
        /// <summary>
        /// With production mode, selects the device name and ID chain (the YC states) instead of
        /// the IOT parameter chain.
        /// </summary>
        public static bool OEMProductionUse = false;            //OEM生产使用1186
        /// <summary>
        /// With OEM production, the device name chain is only read, not written.
        /// </summary>
        public static bool OnlyRead = false;           //生产使用只读版本
        /// <summary>
        /// Outside production mode, the next IOTEN reply fires TestResult once and clears this
        /// flag.
        /// </summary>
        public static bool SetFlag = false;            //生产使用写入成功标志

        public static CsvCtl<IotInfo> CsvCtl = null;
        public static Dictionary<string, IotInfo> DicIotInfo = new Dictionary<string, IotInfo>();


        /// <summary>
        /// Pause in ms between a set reply and the next set command.
        /// </summary>
        public static int dlyTimems = 30;
        /// <summary>
        /// Doubled to 200 ms, this is the pause after the last IOT set before the values are read
        /// back.
        /// </summary>
        public static int readDkyTimems = 100;
        /// <summary>
        /// Bound to port 0, so the OS picks a free local port. It is used for every send and by
        /// ClientRecThread for every receive.
        /// </summary>
        public static UdpClient udp = new UdpClient(0);
        public static string _currSelectMac = "";
        public static string _currSelectIP = "";
        /// <summary>
        /// Every frame is sent to this address; the MAC field inside the frame selects the device.
        /// </summary>
        public static string _radioIP = "255.255.255.255";
        public static Thread _clientRecThread = null;
        public static CSimpleNetInfo csni = new CSimpleNetInfo();
        /// <summary>
        /// Reply routing state; the send methods write it and the receive thread reads it.
        /// </summary>
        public static enExeStatus exeStatus = enExeStatus.FREE;
        public static enSoftSystemType softSystemType = enSoftSystemType.UpgradeFirmware433Soft;

        /// <summary>
        /// Devices found by discovery, keyed by the MAC text taken from each reply.
        /// </summary>
        public static Dictionary<string, CDeviceInfo> _dicCDviceInfo = new Dictionary<string, CDeviceInfo>();

        public static List<CDeviceInfo> listDevice = new List<CDeviceInfo>();
        public static bool extFlag = true;

        public static bool queryOneFlag = false;
        public static CKPParam cKPParamGet = new CKPParam();
        public static CKPParam cKPParamSet = new CKPParam();
        public static int readAllTimeSwFlag = 0;               //定时开关量一次性读标志
        public static int timeSwCh = 0;

        public static Showdgv ShowdgvDeviceList = null;        //搜索刷新
        public static Showdgv DisplayMsg = null;               //显示对话记录
        public static SetGetDelegate SetGetIotName = null;       //设置产品名称参数
        public static SetGetDelegate SetGetIotKey = null;        //设置产品key参数
        public static SetGetDelegate SetGetIotSecret = null;     //设置产品secret参数
        public static SetGetDelegate SetGetIotEn = null;
        public static SetGetDelegate SetGetIotLinkStat = null;   //读连接状态

        public static SetGetDelegate SetGetDevName = null;        //获取/设置设备名称
        public static SetGetDelegate SetGetDevId = null;          //获取/设置设备ID
        public static SetGetDelegate SetGetMac = null;              //获取/设置MAC地址
        public static SetGetDelegate SetGetTime = null;           //获取/设置时间

        public static TestResultDelegate TestResult = null;       //测试一次性读参数
        public static ControlsEnableDelegate ControlsEnable = null;
        public static DefaultDelegate SetDefaultResult = null;

        public static string aesKey = "";
        public static bool aesEN = false;
        private static readonly int ENCRYPT_SLEEP = 40;   //加密延时
        public static string AesDefalutKey = "0000000000000000";

        /// <summary>
        /// Finds the adapter whose Description matches sni and inserts colons into its address of
        /// at least 12 characters: "A1B2C3D4E5F6" becomes "A1:B2:C3:D4:E5:F6". With no match, the
        /// default set above is returned.
        /// </summary>
        public static string GetLocalMAC(CSimpleNetInfo sni)
        {
            string MAC = "00:00:00:00:00:00";
            foreach (NetCardInfo nic in CReadNetCard._nciList)
            {
                if (sni.Description == nic.adapter.Description)
                {
                    string temp = nic.adapter.GetPhysicalAddress;
                    MAC = temp.Substring(0, 2) + ":" + temp.Substring(2, 2) + ":" + temp.Substring(4, 2) + ":" +
                        temp.Substring(6, 2) + ":" + temp.Substring(8, 2) + ":" + temp.Substring(10, 2);
                    break;
                }
            }
            return MAC;
        }

        public static void ClearDicCDviceInfo()
        {
            if (_dicCDviceInfo.Count > 0)
                _dicCDviceInfo.Clear();
        }

        /// <summary>
        /// Searching from the first '+' skips the colons inside the MAC fields. The result runs
        /// from after the next ':' up to '\r' or the end, so "&lt;m&gt;,&lt;m&gt;,+NAME:abc\r\n"
        /// gives "abc". Text with no '+' gives an empty string. With no ':', start is 0 and the
        /// text from '+' onward is returned.
        /// </summary>
        public static string GetStringVal(string recCmd)
        {
            int plus = recCmd.IndexOf('+');
            if (plus < 0)
                return string.Empty;
            string strTmp = recCmd.Substring(plus);
            int start = strTmp.IndexOf(':') + 1;
            int end = strTmp.IndexOf('\r', start);
            if (end < 0)
                end = strTmp.Length;
            strTmp = strTmp.Substring(start, end - start);
            return strTmp;
        }

        public static void CreateRecThread()
        {
            // Starts the receiver only once; later calls do nothing while _clientRecThread is set.
            if (_clientRecThread == null)
            {
                _clientRecThread = new Thread(ClientRecThread);
                _clientRecThread.IsBackground = true;
                _clientRecThread.Start();
            }
        }

        public static void ClientRecThread()
        {
            IPEndPoint remotePoint = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] resultBytes = null;
                try
                {
                    // remotePoint is overwritten with each sender's address, which is passed on as
                    // the device IP.
                    resultBytes = udp.Receive(ref remotePoint);
                }
                catch (SocketException)
                {
                    continue;   // 接收出错（如发往无人监听端口后的连接重置）时继续接收
                }
                string dataStr = MyConvert.ByteArrayToString(resultBytes);
                // Replies shorter than 18 characters are skipped, because characters 1 to 17 are
                // taken as the sender's MAC: "<AA:BB:CC:DD:EE:FF>,..." yields "AA:BB:CC:DD:EE:FF".
                if (dataStr == null || dataStr.Length < 18)
                    continue;
                string MAC = dataStr.Substring(1, 17);

                // During discovery, replies are told apart by their content. "OK" registers the
                // device and moves on, "+NAME:" stores its name, and "+LINKSTAT:" stores its link
                // state.
                if (exeStatus == enExeStatus.RADIO)
                {
                    if (dataStr.Contains("OK\r\n"))
                    {
                        AskRadioAT(dataStr, MAC, remotePoint.Address.ToString(), false);
                        Thread.Sleep(150);

                        // In production mode, each answering device becomes the selection and its
                        // setup chain starts at once. Otherwise the device is asked for its name.
                        if (ProductionUse)
                        {
                            _currSelectMac = MAC;
                            if (!OEMProductionUse)
                            {
                                SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETIOTNAME,
                                "IOTNAME", SetGetIotName);
                            }
                            else
                            {
                                if (OnlyRead)
                                {
                                    SendGetCmd(MAC, _radioIP, "AT+NAME=?\r\n", enExeStatus.YCGetDevNameAck, false);
                                }
                                else
                                {
                                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.YCSetDevNameAck,
                                    "NAME", SetGetDevName);
                                }
                            }
                            
                        }
                        else
                        {
                            GetDeviceName(MAC, remotePoint.Address.ToString(), false); //获取名字
                        }
                    }
                    else if (dataStr.Contains("+NAME:"))
                    {
                        Thread.Sleep(150);
                        AskGetDeviceName(dataStr, MAC, false);
                    }
                    else if (dataStr.Contains("+LINKSTAT:"))
                    {
                        AskGetLinkStat(dataStr, MAC, false);
                    }
                }
                else
                {
                    ProssData(MAC, remotePoint.Address.ToString(), dataStr);
                }
            }
        }

        /// <summary>
        /// Each case handles the reply to the request recorded in exeStatus and usually sends the
        /// next request, forming chains. The read chain is IOTNAME, IOTKEY, IOTSECRET, IOTEN, then
        /// IOTLINKSTAT. The set chain writes IOTNAME, IOTKEY, IOTSECRET and IOTEN, then reads
        /// everything back.
        /// </summary>
        public static void ProssData(string mac, string ip, string recCmd)
        {
            switch (exeStatus)
            {
                //读取单个参数
                case enExeStatus.GETIOTNAME:
                    AskGetCmd(recCmd, "+IOTNAME:", SetGetIotName);
                    SendGetCmd(mac, ip, "AT+IOTKEY=?\r\n", enExeStatus.GETIOTKEY, false);
                    break;
                case enExeStatus.GETIOTKEY:
                    AskGetCmd(recCmd, "+IOTKEY:", SetGetIotKey);
                    SendGetCmd(mac, ip, "AT+IOTSECRET=?\r\n", enExeStatus.GETIOTSECRET);
                    break;
                case enExeStatus.GETIOTSECRET:
                    AskGetCmd(recCmd, "+IOTSECRET:", SetGetIotSecret);
                    SendGetCmd(mac, ip, "AT+IOTEN=?\r\n", enExeStatus.GETIOTEN);
                    break;
                case enExeStatus.GETIOTEN:
                    AskGetCmd(recCmd, "+IOTEN:", SetGetIotEn);
                    // In production mode the read chain ends here with TestResult. Otherwise
                    // TestResult fires once after a write (SetFlag) and link state is read; that
                    // reply re-enables the controls.
                    if (ProductionUse)
                    {
                        TestResult?.Invoke();
                    }
                    else
                    {
                        if (SetFlag)
                        {
                            SetFlag = false;
                            TestResult?.Invoke();
                        }
                        SendGetCmd(mac, ip, "AT+IOTLINKSTAT=?\r\n", enExeStatus.GETIOTLINKSTAT);
                    }
                    break;
                case enExeStatus.GETIOTLINKSTAT:
                    AskGetCmd(recCmd, "+IOTLINKSTAT:", SetGetIotLinkStat);
                    ControlsEnable?.Invoke(true);
                    break;
                // The device chain reads NAME, WID, MAC and TIME, passing each value to its
                // delegate; the TIME reply ends the chain.
                case enExeStatus.YCGetDevNameAck:
                    AskGetCmd(recCmd, "+NAME:", SetGetDevName);
                    SendGetCmd(mac, ip, "AT+WID=?\r\n", enExeStatus.YCGetDevIdAck);
                    break;
                case enExeStatus.YCGetDevIdAck:
                    AskGetCmd(recCmd, "+WID:", SetGetDevId);
                    SendGetCmd(mac, ip, "AT+MAC=?\r\n", enExeStatus.YCGetDevMacAck);
                    break;
                case enExeStatus.YCGetDevMacAck:
                    AskGetCmd(recCmd, "+MAC:", SetGetMac);
                    SendGetCmd(mac, ip, "AT+TIME=?\r\n", enExeStatus.YCGetDevTimeAck);
                    break;
                case enExeStatus.YCGetDevTimeAck:
                    AskGetCmd(recCmd, "+TIME:", SetGetTime);
                    break;
                case enExeStatus.SETDHCPASK:
                    break;

                //单个参数设置
                case enExeStatus.SETIOTNAME:
                    // Set replies are only displayed, not checked. The next set follows after
                    // dlyTimems whatever the reply says.
                    AskSendSetCmd(recCmd);                                             //显示
                    System.Threading.Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETIOTKEY,
                                "IOTKEY", SetGetIotKey);
                    break;
                case enExeStatus.SETIOTKEY:
                    AskSendSetCmd(recCmd);                                             //显示
                    System.Threading.Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETIOTSECRET,
                               "IOTSECRET", SetGetIotSecret);
                    break;
                case enExeStatus.SETIOTSECRET:
                    AskSendSetCmd(recCmd);                                             //显示
                    System.Threading.Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETIOTEN,
                               "IOTEN", SetGetIotEn);
                    break;
                case enExeStatus.SETIOTEN:
                    AskSendSetCmd(recCmd);                                             //显示
                    System.Threading.Thread.Sleep(readDkyTimems * 2);
                    SendGetCmd(mac, ip, "AT+IOTNAME=?\r\n", enExeStatus.GETIOTNAME);
                    break;

                // The device chain writes NAME and then WID, then reads the values back starting
                // with NAME.
                case enExeStatus.YCSetDevNameAck:
                    AskSendSetCmd(recCmd);                                             //显示
                    System.Threading.Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.YCSetDevIdAck,
                            "WID", SetGetDevId);
                    break;
                case enExeStatus.YCSetDevIdAck:
                    AskSendSetCmd(recCmd);                                             //显示
                    System.Threading.Thread.Sleep(dlyTimems);
                    SendGetCmd(mac, ip, "AT+NAME=?\r\n", enExeStatus.YCGetDevNameAck);
                    break;
                case enExeStatus.YCDefaultAck:
                    // Any reply containing "OK" counts as success.
                    if(recCmd.Contains("OK"))
                        SetDefaultResult?.Invoke(true);
                    else
                        SetDefaultResult?.Invoke(false);
                    break;

                //其他问询命令：包括设备名称，IP，MAC，固件版本等
                case enExeStatus.DEFAULTASK:
                case enExeStatus.RSTASK:
                case enExeStatus.MANUALSENDASK:
                case enExeStatus.ReadVersion:
                case enExeStatus.UpData1:
                case enExeStatus.UpData2:
                case enExeStatus.ReadVersion2:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Switches to discovery mode and sends a bare AT frame to _radioIP. Each device that
        /// answers OK is then registered through AskRadioAT.
        /// </summary>
        public static void RadioAT()
        {
            IPEndPoint remotePoint = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            exeStatus = enExeStatus.RADIO;
            string sendCmd = "<00:00:00:00:00:00>,<" + GetLocalMAC(csni) + ">,AT\r\n";
            byte[] sendBytes = MyConvert.StringToByteArray(sendCmd);
            udp.Send(sendBytes, sendBytes.Length, remotePoint);
        }

        /// <summary>
        /// Prepends the prefix bytes, left unencrypted, to the AESHelper.AESEncrypt2 output of
        /// sendCmd under aesKey.
        /// </summary>
        private static byte[] GetSendBytes(string prefixStr, string sendCmd)
        {
            byte[] prefix = MyConvert.StringToByteArray(prefixStr);
            byte[] sendBytes = AESHelper.AESEncrypt2(sendCmd, aesKey);
            byte[] sendBytesRet = new byte[prefix.Length + sendBytes.Length];
            Array.Copy(prefix, sendBytesRet, prefix.Length);
            Array.Copy(sendBytes, 0, sendBytesRet, prefix.Length, sendBytes.Length);
            return sendBytesRet;
        }

        /// <summary>
        /// Always queries channel 1. A null atCmd sends the ",1?" form with GETTIMESWASK; any other
        /// value sends ",3?" with GETTIMESW2ASK.
        /// </summary>
        public static void ReadTimeSw(string atCmd=null)
        {
            timeSwCh = 1;
            if (atCmd == null)
                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",1?\r\n", enExeStatus.GETTIMESWASK);
            else
                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",3?\r\n", enExeStatus.GETTIMESW2ASK);
        }

        /// <summary>
        /// Registers a newly seen MAC once and asks the UI to refresh; a repeated MAC is ignored.
        /// Ver and DeviceName start as a single space and linkStat as null until later replies fill
        /// them.
        /// </summary>
        public static void AskRadioAT(string recCmd, string mac, string ip, bool encryptyEN = false)
        {
            if (recCmd.Contains("OK\r\n"))
            {
                //每个设备MAC对应一个CDeviceInfo对象
                if (!_dicCDviceInfo.ContainsKey(mac))
                {
                    CDeviceInfo cDeviceInfo = new CDeviceInfo();
                    cDeviceInfo.EncryptyEN = encryptyEN;
                    cDeviceInfo.MAC = mac;
                    cDeviceInfo.IP = ip;
                    cDeviceInfo.Ver = " ";
                    cDeviceInfo.DeviceName = " ";
                    cDeviceInfo.linkStat = null;
                    if (!_dicCDviceInfo.ContainsKey(mac))
                        _dicCDviceInfo.Add(mac, cDeviceInfo);

                    ShowdgvDeviceList?.Invoke(mac);
                }
            }
        }

        /// <summary>
        /// Sends AT+NAME=? without changing exeStatus, so discovery routing continues. With aesen
        /// true nothing is sent.
        /// </summary>
        public static void GetDeviceName(string mac, string ip, bool aesen = false)
        {
            IPEndPoint remotePoint = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string sendCmd = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+NAME=?\r\n";
            byte[] sendBytes = MyConvert.StringToByteArray(sendCmd);
            if (!aesen)
            {
                udp.Send(sendBytes, sendBytes.Length, remotePoint);
            }
        }

        /// <summary>
        /// In discovery mode, stores the name for a known MAC and asks for its link state. The
        /// request uses stat RADIO, so routing stays in discovery and the request is not echoed to
        /// DisplayMsg. Outside discovery, the name goes to cKPParamGet.
        /// </summary>
        public static void AskGetDeviceName(string recCmd, string mac, bool aesen = false)
        {
            if (exeStatus == enExeStatus.RADIO)
            {
                CDeviceInfo deviceInfo;
                if (!_dicCDviceInfo.TryGetValue(mac, out deviceInfo))
                    return;
                deviceInfo.DeviceName = GetStringVal(recCmd);
                SendGetCmd(mac, _radioIP, "AT+LINKSTAT=?\r\n", enExeStatus.RADIO, aesen);
                ShowdgvDeviceList?.Invoke(mac);
            }
            else
            {
                if (recCmd.Contains("+NAME:"))
                {
                    cKPParamGet.name = GetStringVal(recCmd);
                }
            }
        }

        /// <summary>
        /// Replies from MACs not found by discovery are ignored.
        /// </summary>
        public static void AskGetLinkStat(string recCmd, string mac, bool aesen = false)
        {
            CDeviceInfo deviceInfo;
            if (!_dicCDviceInfo.TryGetValue(mac, out deviceInfo))
                return;
            deviceInfo.linkStat = GetStringVal(recCmd);
            //显示
            ShowdgvDeviceList?.Invoke(mac);
        }

        //发送AT指令
        public static void ManualSendAtCmd(string atCmd)
        {
            // The command goes to the selected device and must carry its own line ending, because
            // SendGetCmd appends nothing.
            SendGetCmd(_currSelectMac, _radioIP, atCmd, enExeStatus.MANUALSENDASK, aesEN);
        }

        /// <summary>
        /// The frame always goes to _radioIP on port 5000, whatever ip holds, for example
        /// "&lt;AA:..&gt;,&lt;local&gt;,AT+IOTKEY=?\r\n". exeStatus is set before sending, so the
        /// reply is routed correctly. With aesen true, the state is still updated and the command
        /// still displayed, but nothing is sent.
        /// </summary>
        public static void SendGetCmd(string mac, string ip, string atCmd, enExeStatus stat, bool aesen = false)
        {
            IPEndPoint remotePoint = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string sendCmd = "<" + mac + ">,<" + GetLocalMAC(csni) + ">," + atCmd;
            byte[] sendBytes = MyConvert.StringToByteArray(sendCmd);
            exeStatus = stat;
            if (stat != enExeStatus.RADIO)
            {
                if (DisplayMsg != null)
                    DisplayMsg(atCmd);          //显示
            }

            if (!aesen)
            {
                udp.Send(sendBytes, sendBytes.Length, remotePoint);
            }
        }

        /// <summary>
        /// Shows the reply from just after its first comma, indented by six spaces. The value from
        /// GetStringVal is passed to showDisplay only when JudgeStr appears in the reply.
        /// </summary>
        public static void AskGetCmd(string recCmd, string JudgeStr, SetGetDelegate showDisplay)
        {
            if(DisplayMsg != null)
                DisplayMsg("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));
            if (recCmd.Contains(JudgeStr))
            {
                string strTmp = GetStringVal(recCmd);
                if (showDisplay != null)
                    showDisplay(strTmp);
            }
        }

        /// <summary>
        /// getParam(null) supplies the value, so "IOTKEY" with "abc" sends
        /// "&lt;mac&gt;,&lt;local&gt;,AT+IOTKEY=abc\r\n". The display starts one character before
        /// the first 'T', which with hex MAC fields is the 'A' of "AT+". Sending depends on the
        /// aesen argument.
        /// </summary>
        public static void SendSetCmd(string mac, string ip, enExeStatus stat, string atCmd, SetGetDelegate getParam, bool aesen)
        {
            exeStatus = stat;
            IPEndPoint remotePoint = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string sendCmd = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam(null) + "\r\n";
            byte[] sendBytes = MyConvert.StringToByteArray(sendCmd);
            DisplayMsg?.Invoke(sendCmd.Substring(sendCmd.IndexOf('T') - 1, sendCmd.Length - (sendCmd.IndexOf('T') - 1)));
            if (!aesen)
            {
                udp.Send(sendBytes, sendBytes.Length, remotePoint);
            }
        }

        /// <summary>
        /// Five-argument calls resolve here. This overload passes action to getParam and decides
        /// whether to send by the static aesEN instead of a parameter.
        /// </summary>
        public static void SendSetCmd(string mac, string ip, enExeStatus stat, string atCmd, SetGetDelegate getParam, string action=null)
        {
            exeStatus = stat;
            IPEndPoint remotePoint = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string sendCmd = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam(action) + "\r\n";
            byte[] sendBytes = MyConvert.StringToByteArray(sendCmd);
            DisplayMsg?.Invoke(sendCmd.Substring(sendCmd.IndexOf('T')-1, sendCmd.Length - (sendCmd.IndexOf('T')-1)));
            if (!aesEN)
            {
                udp.Send(sendBytes, sendBytes.Length, remotePoint);
            }
        }

        /// <summary>
        /// Shows the reply from just after its first comma, indented, without checking its content.
        /// </summary>
        public static void AskSendSetCmd(string recCmd)
        {
            DisplayMsg?.Invoke("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));
        }
    }
}
