/*
 * Finds devices on the local network and reads or writes their AT-command settings over UDP. Every
 * frame goes to _radioIP on port 5000 as "<target MAC>,<local MAC>,command\r\n". One static
 * exeStatus drives a state machine: each send first records the state whose reply it expects. The
 * background receive thread then sends each datagram either to the discovery handlers (RADIO) or
 * to ProssData, which hands the value to a UI-supplied delegate and sends the next command in a
 * fixed chain. The UI must assign the delegate fields before replies arrive, and found devices are
 * kept in _dicCDviceInfo keyed by MAC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using MyLib2018;
using System.Threading;
using System.Management;

namespace MyLib2018
{
    /// <summary>
    /// All members are static, so the process has one shared socket, one state variable and one
    /// device table, used by both the caller's thread and the receive thread.
    /// </summary>
    public class CTCP232
    {
        /// <summary>
        /// Shape of controlsEnable and ResetControls, which ProssData calls with true and false
        /// when the first reply of a full read arrives.
        /// </summary>
        public delegate void ControlDelegate(bool flag = false);
        /// <summary>
        /// Shape of ShowdgvDeviceList, which receives a device MAC, and of DisplayMsg, which
        /// receives log text through the same string parameter.
        /// </summary>
        public delegate void Showdgv(string mac);
        /// <summary>
        /// Milliseconds the receive thread sleeps after each set reply before it sends the next set
        /// command, so a full write chain takes at least this long per step.
        /// </summary>
        public static int dlyTimems = 250;
        public static int readDkyTimems = 100;
        public delegate void QueryDelegate();
        /// <summary>
        /// One delegate acts as both getter and setter. Called with null, it returns the current UI
        /// value that a set command sends. Called with a string, it takes a value read from the
        /// device.
        /// </summary>
        public delegate string SetGetDelegate(string val = null);

        #region 静态变量
        #region udp接收
        /// <summary>
        /// Port 0 lets the OS pick a free local port. Sends and the receive thread share this
        /// client, so replies come back to that port. It is created when the type is first used.
        /// </summary>
        public static UdpClient udp = new UdpClient(0);
        /// <summary>
        /// Target MAC for the write chain, manual commands and time-switch reads, so it must be set
        /// before any of them is started.
        /// </summary>
        public static string _currSelectMac = "";//当前选定的mac
        /// <summary>
        /// Every send goes to this address and port 5000, by default the limited broadcast address.
        /// Devices are picked out by the MAC inside the frame, not by IP.
        /// </summary>
        public static string _radioIP = "255.255.255.255";
        /// <summary>
        /// Stays null until CreateRecThread runs; the null check there keeps a second receive loop
        /// from starting.
        /// </summary>
        public static Thread _clientRecThread = null;
        #endregion

        #endregion

        #region
        #region 函数
        //  获取本机的硬件MAC地址
        public static string GetLocalMAC(CSimpleNetInfo sni)
        {
            // Returned unchanged when no adapter in the list has the same Description as sni.
            string returnStr = "00:00:00:00:00:00";
            // Scans the adapter list in order; the first one whose Description matches supplies
            // the address.
            foreach (NetCardInfo nci in CReadNetCard._nciList)
            {
                if (sni.Description == nci.adapter.Description)
                {
                    string physicalAddress = nci.adapter.GetPhysicalAddress;
                    // Splits a 12-character address into colon-separated pairs, e.g.
                    // "48D2241FF9AF" becomes "48:D2:24:1F:F9:AF". A string shorter than 12
                    // characters makes Substring throw.
                    returnStr = physicalAddress.Substring(0, 2) + ":" + physicalAddress.Substring(2, 2) + ":" + physicalAddress.Substring(4, 2) + ":" + physicalAddress.Substring(6, 2) + ":" + physicalAddress.Substring(8, 2) + ":" + physicalAddress.Substring(10, 2);
                    break;
                }
            }
            return returnStr;
        }
        /// <summary>
        /// Adapter whose MAC is written as the sender field of every frame built here.
        /// </summary>
        public static CSimpleNetInfo csni = new CSimpleNetInfo();
        /// <summary>
        /// State of the current exchange. Send methods write it, possibly from the caller's thread,
        /// and the receive thread reads it to decide what a reply means.
        /// </summary>
        public static BasicEnum.enExeStatus exeStatus = BasicEnum.enExeStatus.FREE;
        public static BasicEnum.enSoftSystemType softSystemType = BasicEnum.enSoftSystemType.UpgradeFirmware433Soft;
        /// <summary>
        /// Device table filled during discovery, keyed by the 17-character MAC cut from each reply.
        /// </summary>
        public static Dictionary<string, CDeviceInfo> _dicCDviceInfo = new Dictionary<string, CDeviceInfo>();
        /// <summary>
        /// Run this before a new discovery broadcast. AskRadioAT only adds MACs it does not know
        /// yet and refreshes the grid only for them, so devices left from an earlier scan would
        /// otherwise never be shown again.
        /// </summary>
        public static void ClearDicCDviceInfo()
        {
            if (_dicCDviceInfo.Count > 0)
                _dicCDviceInfo.Clear();
        }

        public static List<CDeviceInfo> listDevice = new List<CDeviceInfo>();
        public static bool extFlag = true;
        public static bool queryOneFlag = false;
        public static CKPParam cKPParamGet = new CKPParam();
        public static CKPParam cKPParamSet = new CKPParam();
        public static int readAllTimeSwFlag = 0;
        public static int timeSwCh = 0;
        /// <summary>
        /// Takes the value after "+KEY:" in a reply. For
        /// "&lt;48:D2:24:02:76:BB&gt;,&lt;80:A5:89:D9:55:82&gt;,+NAME:abc\r\n", the search starts
        /// at the first '+', so the colons in the MAC fields are passed over, and the text between
        /// the next ':' and '\r' is returned: "abc".
        /// </summary>
        public static string GetStringVal(string recCmd)
        {
            int plusIndex = recCmd.IndexOf('+');
            // No '+' means the reply carries no key, so an empty string is returned rather than an
            // exception.
            if (plusIndex < 0)
                return "";
            string recAttString = recCmd.Substring(plusIndex);
            int colonIndex = recAttString.IndexOf(':');
            if (colonIndex < 0)
                return "";
            // The search for '\r' starts after the colon. If there is no '\r', the value runs to
            // the end of the string, and any later colons stay in the value.
            int crIndex = recAttString.IndexOf('\r', colonIndex + 1);
            if (crIndex < 0)
                crIndex = recAttString.Length;
            recAttString = recAttString.Substring(colonIndex + 1, crIndex - colonIndex - 1);
            return recAttString;
        }
        /// <summary>
        /// Must be called once before any reply can be handled. The thread is a background thread,
        /// so it does not keep the process alive after the UI exits.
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
        public static void CreateUdpClient(string ipStr)
        {
        }
        /// <summary>
        /// Endless receive loop. It never exits, so every handler it calls runs on this thread, and
        /// UI delegates must do their own marshalling.
        /// </summary>
        public static void ClientRecThread()
        {
            // Receive overwrites this with each datagram's sender; only its address is passed on.
            IPEndPoint remotePoint = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] recData = null;
                try
                {
                    // Blocks until a datagram comes in on the shared client.
                    recData = udp.Receive(ref remotePoint);
                }
                catch (SocketException)
                {
                    // A socket error drops only the current datagram; the loop keeps running.
                    continue;   // 接收出错（如发往无人监听端口后的连接重置）时继续接收
                }
                string recCmd = MyConvert.ByteArrayToString(recData);
                // "< 00:27:45:00:00:4C>,<48:D2:24:1F:F9:AF>,OK\r\n ";
                if (recCmd == null || recCmd.Length < 18)
                    continue;
                // The length guard of 18 keeps this in range: index 1 to 17 is the first MAC
                // inside "<...>". In device replies this field holds the device's own MAC, as in
                // the examples above.
                string recMac = recCmd.Substring(1, 17);
                // During discovery, a reply is told apart by its content, not by state. "OK"
                // registers a device, "+NAME:" stores its name and "+LINKSTAT:" stores its link
                // status.
                if (exeStatus == BasicEnum.enExeStatus.RADIO)
                {
                    if (recCmd.Contains("OK\r\n"))
                    {
                        // Registers the device first, so the name reply can find its table entry.
                        AskRadioAT(recCmd, recMac, remotePoint.Address.ToString());
                        Thread.Sleep(10);
                        // Asks the new device for its name without leaving RADIO, so the name
                        // reply comes back here as well.
                        GetDeviceName(recMac, remotePoint.Address.ToString());
                    }
                    //"<48:D2:24:02:76:BB>,<80:A5:89:D9:55:82>,+NAME:702_数字DI模块_433\r\n        ";
                    else if (recCmd.Contains("+NAME:"))
                    {
                        Thread.Sleep(10);
                        // The name reply in turn sends a LINKSTAT query, so each found device goes
                        // OK, then NAME, then LINKSTAT.
                        AskGetDeviceName(recCmd, recMac);
                    }
                    else if (recCmd.Contains("+LINKSTAT:"))
                    {
                        AskGetLinkStat(recCmd, recMac);
                    }
                }
                else
                {
                    // Any other state is a read, write or manual exchange, and ProssData decides
                    // what to do next.
                    ProssData(recMac, remotePoint.Address.ToString(), recCmd);
                }
            }
        }

        /// <summary>
        /// Runs one step of the chains for each reply. A read case hands its value to the matching
        /// delegate and queries the next parameter, so the UI fills in as the chain moves. A write
        /// case logs the reply, waits dlyTimems and writes the next parameter from its delegate.
        /// Some branches skip fields based on values already stored.
        /// </summary>
        public static void ProssData(string mac, string ip, string recCmd)
        {
            // Only the state is used to read the reply. Apart from the prefix check in AskGetCmd,
            // nothing checks that the datagram answers the command sent last.
            switch (exeStatus)
            {
                case BasicEnum.enExeStatus.RADIO:
                    break;
                case BasicEnum.enExeStatus.GETDHCPASK:
                    // Only the DHCP reply, the first step of a full read, turns the UI controls
                    // back on. A read that starts at GATEWAY leaves them as they are.
                    controlsEnable(true);
                    ResetControls(false);
                    // In the read chain, mac and ip come from the reply, so the next query goes to
                    // the MAC the device sent back.
                    AskGetCmd(recCmd, "+DHCP:", SetGetDHCP);
                    // SendGetCmd sets exeStatus to the next state before sending, so that state is
                    // already in place when the reply arrives.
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
                    SendGetCmd(mac, ip, "AT+DYNPORT=?\r\n", BasicEnum.enExeStatus.GETDYNPORTASK);
                    break;
                case BasicEnum.enExeStatus.GETDYNPORTASK:
                    AskGetCmd(recCmd, "+DYNPORT:", SetGetDynPort);
                    SendGetCmd(mac, ip, "AT+PORT=?\r\n", BasicEnum.enExeStatus.GETPORTASK);
                    break;
                case BasicEnum.enExeStatus.GETPORTASK:
                    AskGetCmd(recCmd, "+PORT:", SetGetPort);
                    SendGetCmd(mac, ip, "AT+MODEL=?\r\n", BasicEnum.enExeStatus.GETMODELASK);
                    break;
                case BasicEnum.enExeStatus.GETMODELASK:
                    AskGetCmd(recCmd, "+MODEL:", SetGetModel);
                    SendGetCmd(mac, ip, "AT+DNSEN=?\r\n", BasicEnum.enExeStatus.GETDNSENASK);
                    break;
                case BasicEnum.enExeStatus.GETDNSENASK:
                    AskGetCmd(recCmd, "+DNSEN:", SetGetDNSEN);
                    // Reads back the value just stored. "0" queries DIP, anything else queries
                    // DOMAINNAME, and both replies land in GETDIPASK.
                    if (SetGetDNSEN(null) == "0")
                    {
                        SendGetCmd(mac, ip, "AT+DIP=?\r\n", BasicEnum.enExeStatus.GETDIPASK);
                    }
                    else
                    {
                        SendGetCmd(mac, ip, "AT+DOMAINNAME=?\r\n", BasicEnum.enExeStatus.GETDIPASK);
                    }
                    break;
                case BasicEnum.enExeStatus.GETDIPASK:
                    // Must make the same choice as the DNSEN step, since both queries share one
                    // state and differ only in their reply prefix.
                    if (SetGetDNSEN(null) == "0")
                        AskGetCmd(recCmd, "+DIP:", SetGetDIPandDomainName);
                    else
                        AskGetCmd(recCmd, "+DOMAINNAME:", SetGetDIPandDomainName);
                    SendGetCmd(mac, ip, "AT+DPORT=?\r\n", BasicEnum.enExeStatus.GETDPORTASK);
                    break;
                case BasicEnum.enExeStatus.GETDPORTASK:
                    AskGetCmd(recCmd, "+DPORT:", SetGetDPort);
                    SendGetCmd(mac, ip, "AT+NAME=?\r\n", BasicEnum.enExeStatus.GETNAMEASK);
                    break;
                case BasicEnum.enExeStatus.GETNAMEASK:
                    AskGetCmd(recCmd, "+NAME:", SetGetName);
                    SendGetCmd(mac, ip, "AT+WID=?\r\n", BasicEnum.enExeStatus.GETWIDASK);
                    break;
                case BasicEnum.enExeStatus.GETWIDASK:
                    AskGetCmd(recCmd, "+WID:", SetGetWID);
                    SendGetCmd(mac, ip, "AT+RESTIM=?\r\n", BasicEnum.enExeStatus.GETRESTIMASK);
                    break;
                case BasicEnum.enExeStatus.GETRESTIMASK:
                    AskGetCmd(recCmd, "+RESTIM:", SetGetRestIM);
                    SendGetCmd(mac, ip, "AT+TCPREG=?\r\n", BasicEnum.enExeStatus.GETTCPREGASK);
                    break;
                case BasicEnum.enExeStatus.GETTCPREGASK:
                    AskGetCmd(recCmd, "+TCPREG:", SetGetTcpreg);
                    SendGetCmd(mac, ip, "AT+USRREG=?\r\n", BasicEnum.enExeStatus.GETUSRREGASK);
                    break;
                case BasicEnum.enExeStatus.GETUSRREGASK:
                    AskGetCmd(recCmd, "+USRREG:", SetGetUsrreg);
                    SendGetCmd(mac, ip, "AT+THEARTEN=?\r\n", BasicEnum.enExeStatus.GETTHEARTENASK);
                    break;
                case BasicEnum.enExeStatus.GETTHEARTENASK:
                    AskGetCmd(recCmd, "+THEARTEN:", SetGetTheartEn);
                    SendGetCmd(mac, ip, "AT+THEARTIM=?\r\n", BasicEnum.enExeStatus.GETTHEARTIMASK);
                    break;
                case BasicEnum.enExeStatus.GETTHEARTIMASK:
                    AskGetCmd(recCmd, "+THEARTIM:", SetGetTheartIM);
                    SendGetCmd(mac, ip, "AT+THEARTDT=?\r\n", BasicEnum.enExeStatus.GETTHEARTDTASK);
                    break;
                case BasicEnum.enExeStatus.GETTHEARTDTASK:
                    AskGetCmd(recCmd, "+THEARTDT:", SetGetTHearTDT);
                    SendGetCmd(mac, ip, "AT+UART=?\r\n", BasicEnum.enExeStatus.GETUARTASK);
                    break;
                case BasicEnum.enExeStatus.GETUARTASK:
                    AskGetCmd(recCmd, "+UART:", SetGetUART);
                    SendGetCmd(mac, ip, "AT+PACKBYTE=?\r\n", BasicEnum.enExeStatus.GETPACKBYTEASK);
                    break;
                case BasicEnum.enExeStatus.GETPACKBYTEASK:
                    AskGetCmd(recCmd, "+PACKBYTE:", SetGetPackByte);
                    SendGetCmd(mac, ip, "AT+PACKLEN=?\r\n", BasicEnum.enExeStatus.GETPACKLENASK);
                    break;
                case BasicEnum.enExeStatus.GETPACKLENASK:
                    AskGetCmd(recCmd, "+PACKLEN:", SetGetPackLen);
                    SendGetCmd(mac, ip, "AT+UHEARTEN=?\r\n", BasicEnum.enExeStatus.GETUHEARTENASK);
                    break;
                case BasicEnum.enExeStatus.GETUHEARTENASK:
                    AskGetCmd(recCmd, "+UHEARTEN:", SetGetUheartEn);
                    SendGetCmd(mac, ip, "AT+UHEARTIM=?\r\n", BasicEnum.enExeStatus.GETUHEARTIMASK);
                    break;
                case BasicEnum.enExeStatus.GETUHEARTIMASK:
                    AskGetCmd(recCmd, "+UHEARTIM:", SetGetUheartIm);
                    SendGetCmd(mac, ip, "AT+UHEARTDT=?\r\n", BasicEnum.enExeStatus.GETUHEARTDTASK);
                    break;
                case BasicEnum.enExeStatus.GETUHEARTDTASK:
                    // Last step of the read chain. No command follows, so exeStatus stays here
                    // until the next send changes it.
                    AskGetCmd(recCmd, "+UHEARTDT:", SetGetUhearTDT);
                    break;
                case BasicEnum.enExeStatus.SETDHCPASK:
                    // The write chain starts here, after a DHCP set sent from outside this method.
                    // The reply is only logged, so the chain moves on whether or not the device
                    // answered OK.
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    // With DHCP "0", the static address fields GATEWAY, MASK and IP are written
                    // next. Otherwise the chain jumps straight to DYNPORT.
                    if (SetGetDHCP(null) == "0")
                        SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETGATEWAYASK, "GATEWAY", SetGetGateWay);
                    else
                        SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETDYNPORTASK, "DYNPORT", SetGetDynPort);
                    break;
                case BasicEnum.enExeStatus.SETGATEWAYASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETMASKASK, "MASK", SetGetMask);
                    break;
                case BasicEnum.enExeStatus.SETMASKASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETIPASK, "IP", SetGetIP);
                    break;
                case BasicEnum.enExeStatus.SETIPASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETDYNPORTASK, "DYNPORT", SetGetDynPort);
                    break;
                case BasicEnum.enExeStatus.SETDYNPORTASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    // With DYNPORT "0", the fixed PORT is written. Any other value skips to MODEL.
                    if (SetGetDynPort(null) == "0")
                        SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETPORTASK, "PORT", SetGetPort);
                    else
                        SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETMODELASK, "MODEL", SetGetModel);
                    break;
                case BasicEnum.enExeStatus.SETPORTASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETMODELASK, "MODEL", SetGetModel);
                    break;
                case BasicEnum.enExeStatus.SETMODELASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETDNSENASK, "DNSEN", SetGetDNSEN);
                    break;
                case BasicEnum.enExeStatus.SETDNSENASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    // The DNSEN value picks whether the destination is written as an address (DIP)
                    // or as a domain name.
                    if (SetGetDNSEN(null) == "0")
                    {
                        SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETDIPASK, "DIP", SetGetDIPandDomainName);
                    }
                    else
                    {
                        SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETDOMAINNAMEASK, "DOMAINNAME", SetGetDIPandDomainName);
                    }
                    break;
                // Both destination forms lead on to DPORT.
                case BasicEnum.enExeStatus.SETDIPASK:
                case BasicEnum.enExeStatus.SETDOMAINNAMEASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETDPORTASK, "DPORT", SetGetDPort);
                    break;
                case BasicEnum.enExeStatus.SETDPORTASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETNAMEASK, "NAME", SetGetName);
                    break;
                case BasicEnum.enExeStatus.SETNAMEASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETWIDASK, "WID", SetGetWID);
                    break;
                case BasicEnum.enExeStatus.SETWIDASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    // The write order here is WID, TCPREG, USRREG, RESTIM, while the read chain
                    // goes WID, RESTIM, TCPREG, USRREG.
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETTCPREGASK, "TCPREG", SetGetTcpreg);
                    break;
                case BasicEnum.enExeStatus.SETTCPREGASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETUSRREGASK, "USRREG", SetGetUsrreg);
                    break;
                case BasicEnum.enExeStatus.SETUSRREGASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETRESTIMASK, "RESTIM", SetGetRestIM);
                    break;
                case BasicEnum.enExeStatus.SETRESTIMASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETTHEARTENASK, "THEARTEN", SetGetTheartEn);
                    break;
                case BasicEnum.enExeStatus.SETTHEARTENASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETTHEARTIMASK, "THEARTIM", SetGetTheartIM);
                    break;
                case BasicEnum.enExeStatus.SETTHEARTIMASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETTHEARTDTASK, "THEARTDT", SetGetTHearTDT);
                    break;
                case BasicEnum.enExeStatus.SETTHEARTDTASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETUARTASK, "UART", SetGetUART);
                    break;
                case BasicEnum.enExeStatus.SETUARTASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETPACKBYTEASK, "PACKBYTE", SetGetPackByte);
                    break;
                case BasicEnum.enExeStatus.SETPACKBYTEASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETPACKLENASK, "PACKLEN", SetGetPackLen);
                    break;
                case BasicEnum.enExeStatus.SETPACKLENASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETUHEARTENASK, "UHEARTEN", SetGetUheartEn);
                    break;
                case BasicEnum.enExeStatus.SETUHEARTENASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETUHEARTIMASK, "UHEARTIM", SetGetUheartIm);
                    break;
                case BasicEnum.enExeStatus.SETUHEARTIMASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, BasicEnum.enExeStatus.SETUHEARTDTASK, "UHEARTDT", SetGetUhearTDT);
                    break;
                case BasicEnum.enExeStatus.SETUHEARTDTASK:
                    AskSendSetCmd(recCmd); Thread.Sleep(dlyTimems);
                    // After the last write, a read starts again at GATEWAY, so the UI shows what
                    // the device now holds. DHCP is not re-read, so controlsEnable is not called.
                    SendGetCmd(_currSelectMac, _radioIP, "AT+GATEWAY=?\r\n", BasicEnum.enExeStatus.GETGATEWAYASK);
                    break;
                // Replies in these states, and in the empty cases below, are dropped without
                // logging.
                case BasicEnum.enExeStatus.GETGANGCONASK:
                    break;
                case BasicEnum.enExeStatus.SETGANGCONASK:
                    break;
                #region "KP0306用到的命令"
                case BasicEnum.enExeStatus.GETKPUPLOADASK:
                    break;
                case BasicEnum.enExeStatus.SETKPUPLOADASK:
                    break;
                case BasicEnum.enExeStatus.GETKPKEEPASK:
                    break;
                case BasicEnum.enExeStatus.SETKPKEEPASK:
                    break;
                case BasicEnum.enExeStatus.GETLINKSTATASK:
                    break;
                case BasicEnum.enExeStatus.GETDOMAINNAMEASK:
                    break;
                case BasicEnum.enExeStatus.GETDNSIPASK:
                    break;
                case BasicEnum.enExeStatus.SETDNSIPASK:
                    break;
                case BasicEnum.enExeStatus.GETHEARTASK:
                    break;
                case BasicEnum.enExeStatus.SETHEARTASK:
                    break;
                case BasicEnum.enExeStatus.GETOCMODASK:
                    break;
                case BasicEnum.enExeStatus.SETOCMODASK:
                    break;
                case BasicEnum.enExeStatus.GETTIMEASK:
                    break;
                case BasicEnum.enExeStatus.SETTIMEASK:
                    break;
                case BasicEnum.enExeStatus.GETTIMESWASK:
                    // Time-switch replies are stored and nothing follows. Both time-switch states
                    // look for "+TIMESW:" because both come from the same AT+TIMESW query.
                    AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw);
                    break;
                case BasicEnum.enExeStatus.SETTIMESWASK:
                    break;

                case BasicEnum.enExeStatus.GETOUTCHNUMASK:
                    break;
                case BasicEnum.enExeStatus.GETTIMESW2ASK:
                    AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw2);
                    break;
                case BasicEnum.enExeStatus.SETTIMESW2ASK:
                    break;
                case BasicEnum.enExeStatus.GETTIRRGERASK:
                    break;
                case BasicEnum.enExeStatus.SETTIRRGERASK:
                    break;
                case BasicEnum.enExeStatus.GETUARTMODASK:
                    break;
                case BasicEnum.enExeStatus.SETUARTMODASK:
                    break;
                case BasicEnum.enExeStatus.GETMODBUSASK:
                    break;
                case BasicEnum.enExeStatus.SETMODBUSASK:
                    break;
                case BasicEnum.enExeStatus.GETNTPENASK:
                    break;
                case BasicEnum.enExeStatus.SETNTPENASK:
                    break;
                case BasicEnum.enExeStatus.GETNTPSTATASK:
                    break;
                case BasicEnum.enExeStatus.SETNTPSTATASK:
                    break;
                case BasicEnum.enExeStatus.GETDLYUNITASK:
                    break;
                case BasicEnum.enExeStatus.SETDLYUNITASK:
                    break;
                case BasicEnum.enExeStatus.GETAESKEYASK:
                    break;
                case BasicEnum.enExeStatus.SETAESKEYASK:
                    break;
                case BasicEnum.enExeStatus.GETWGPARAMASK:
                    break;
                case BasicEnum.enExeStatus.SETWGPARAMASK:
                    break;
                case BasicEnum.enExeStatus.GETIFSWASK:
                    break;
                case BasicEnum.enExeStatus.SETIFSWASK:
                    break;
                case BasicEnum.enExeStatus.GETPINGSTATASK:
                    break;
                case BasicEnum.enExeStatus.GETSTACHASK:
                    break;
                case BasicEnum.enExeStatus.GETPOWRSTSETASK:
                    break;
                case BasicEnum.enExeStatus.SETPOWRSTSETASK:
                    break;
                case BasicEnum.enExeStatus.SETWDGRESTARTASK:
                    break;
                #endregion
                default:
                    // Besides the states named above, only manual and default exchanges do
                    // anything. Replies in any other state are ignored.
                    if (exeStatus != BasicEnum.enExeStatus.MANUALSENDASK && exeStatus != BasicEnum.enExeStatus.DEFAULTASK)
                        break;
                    // Logs the reply; for a manual command, that is all that happens.
                    AskSendSetCmd(recCmd);
                    if (exeStatus == BasicEnum.enExeStatus.DEFAULTASK)
                    {
                        // For DEFAULTASK, waits two seconds on the receive thread, then starts a
                        // full read from DHCP.
                        Thread.Sleep(2000);
                        SendGetCmd(_currSelectMac, _radioIP, "AT+DHCP=?\r\n", BasicEnum.enExeStatus.GETDHCPASK);
                    }
                    break;
            }
        }
        /// <summary>
        /// Starts discovery. exeStatus is set to RADIO before sending, so every reply goes to the
        /// discovery branch of the receive loop.
        /// </summary>
        public static void RadioAT()
        {
            IPEndPoint iep = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            exeStatus = BasicEnum.enExeStatus.RADIO;
            // A plain "AT" frame; each device that answers OK is added to the table.
            string sendStr = "<00:00:00:00:00:00>,<" + GetLocalMAC(csni) + ">,AT\r\n";
            byte[] sendData = MyConvert.StringToByteArray(sendStr);
            udp.Send(sendData, sendData.Length, iep);
        }
        /// <summary>
        /// timeSwCh is always 1 here. With null, "AT+TIMESW=1,1?\r\n" is sent and the reply goes to
        /// SetGetTimeSw. Any non-null atCmd sends "AT+TIMESW=1,3?\r\n" and the reply goes to
        /// SetGetTimeSw2; atCmd's text is not used.
        /// </summary>
        public static void ReadTimeSw(string atCmd = null)
        {
            timeSwCh = 1;
            if (atCmd == null)
                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",1?\r\n", BasicEnum.enExeStatus.GETTIMESWASK);
            else
                SendGetCmd(_currSelectMac, _radioIP, "AT+TIMESW=" + timeSwCh.ToString() + ",3?\r\n", BasicEnum.enExeStatus.GETTIMESW2ASK);
        }
        #region 设置函数对应的委托
        /// <summary>
        /// The UI assigns these. AskGetCmd skips a null delegate, but SendSetCmd and the DHCP,
        /// DYNPORT and DNSEN checks in ProssData call theirs directly, so any delegate a chain
        /// reaches must be set first.
        /// </summary>
        public static SetGetDelegate SetGetGateWay = null;
        public static SetGetDelegate SetGetMask = null;
        public static SetGetDelegate SetGetIP = null;
        public static SetGetDelegate SetGetPort = null;
        public static SetGetDelegate SetGetDHCP = null;
        public static SetGetDelegate SetGetDynPort = null;
        public static SetGetDelegate SetGetModel = null;
        public static SetGetDelegate SetGetDNSEN = null;
        public static SetGetDelegate SetGetDIPandDomainName = null;
        public static SetGetDelegate SetGetDPort = null;
        public static SetGetDelegate SetGetLinkStat = null;
        public static SetGetDelegate SetGetName = null;
        public static SetGetDelegate SetGetTcpreg = null;
        public static SetGetDelegate SetGetUsrreg = null;
        public static SetGetDelegate SetGetHeart = null;
        public static SetGetDelegate SetGetTHearTDT = null;
        public static SetGetDelegate SetGetTime = null;
        public static SetGetDelegate SetGetOCMOD = null;
        public static SetGetDelegate SetGetUART = null;
        public static SetGetDelegate SetGetUARTMod = null;
        public static SetGetDelegate SetGetWID = null;
        public static SetGetDelegate SetGetTheartEn = null;
        public static SetGetDelegate SetGetTheartIM = null;
        public static SetGetDelegate SetGetRestIM = null;
        public static SetGetDelegate SetGetPackByte = null;
        public static SetGetDelegate SetGetPackLen = null;
        public static SetGetDelegate SetGetUheartEn = null;
        public static SetGetDelegate SetGetUheartIm = null;
        public static SetGetDelegate SetGetUhearTDT = null;
        public static SetGetDelegate SetGetTimeSw = null;
        public static SetGetDelegate SetGetTimeSw2 = null;
        public static QueryDelegate QueryTimeSw = null;
        public static QueryDelegate QueryTimeSw2 = null;
        #endregion
        /// <summary>
        /// Invoked without a null check when a DHCP read reply arrives.
        /// </summary>
        public static ControlDelegate controlsEnable = null;
        public static ControlDelegate ResetControls = null;
        /// <summary>
        /// ShowdgvDeviceList is invoked without a null check during discovery. DisplayMsg is
        /// checked in SendGetCmd and AskGetCmd but not in SendSetCmd or AskSendSetCmd.
        /// </summary>
        public static Showdgv ShowdgvDeviceList = null;
        public static Showdgv DisplayMsg = null;
        /// <summary>
        /// Adds a device the first time its MAC answers OK, with " " for Ver and DeviceName until
        /// the name reply fills them in. Repeated OK replies from the same MAC leave the entry as
        /// it is and do not refresh the grid.
        /// </summary>
        public static void AskRadioAT(string recCmd, string mac, string ip)
        {
            if (recCmd.Contains("OK\r\n"))
            {
                if (!_dicCDviceInfo.ContainsKey(mac))
                {
                    CDeviceInfo cDeviceInfo = new CDeviceInfo();
                    cDeviceInfo.MAC = mac;
                    cDeviceInfo.IP = ip;
                    cDeviceInfo.Ver = " ";
                    cDeviceInfo.DeviceName = " ";
                    if (!_dicCDviceInfo.ContainsKey(mac))
                        _dicCDviceInfo.Add(mac, cDeviceInfo);
                    ShowdgvDeviceList.Invoke(mac);
                }
            }
        }
        /// <summary>
        /// Sends the name query by MAC to the shared address without changing exeStatus, so
        /// discovery stays in RADIO.
        /// </summary>
        public static void GetDeviceName(string mac, string ip)
        {
            IPEndPoint iep = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string sendStr = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+NAME=?\r\n";
            byte[] sendData = MyConvert.StringToByteArray(sendStr);
            udp.Send(sendData, sendData.Length, iep);
        }
        /// <summary>
        /// In RADIO, the name goes into the device table. In any other state, it goes into
        /// cKPParamGet and SetGetName. The receive loop calls this only in RADIO.
        /// </summary>
        public static void AskGetDeviceName(string recCmd, string mac)
        {
            if (exeStatus == BasicEnum.enExeStatus.RADIO)
            {
                // Replies from MACs that never answered the discovery OK are ignored.
                if (!_dicCDviceInfo.ContainsKey(mac))
                    return;//可能存在其他mac的设备 需要判断
                _dicCDviceInfo[mac].DeviceName = GetStringVal(recCmd);
                // Passing RADIO keeps the discovery state and also keeps the query out of the
                // DisplayMsg log.
                SendGetCmd(mac, _radioIP, "AT+LINKSTAT=?\r\n", BasicEnum.enExeStatus.RADIO);
                ShowdgvDeviceList.Invoke(mac);
            }
            else
            {
                if (recCmd.Contains("+NAME:"))
                {
                    cKPParamGet.name = GetStringVal(recCmd);
                    SetGetName(cKPParamGet.name);
                }
                else
                { }
            }
        }
        /// <summary>
        /// Stores link status for a known MAC and refreshes its grid row; unknown MACs are ignored.
        /// </summary>
        public static void AskGetLinkStat(string recCmd, string mac)
        {
            if (!_dicCDviceInfo.ContainsKey(mac))
                return;//可能存在其他mac的设备 需要判断
            _dicCDviceInfo[mac].linkStat = GetStringVal(recCmd);
            ShowdgvDeviceList.Invoke(mac);
        }
        /// <summary>
        /// atCmd is sent as given, so it must end with "\r\n". The reply is only logged, by the
        /// default branch of ProssData.
        /// </summary>
        public static void ManualSendAtCmd(string atCmd)
        {
            SendGetCmd(_currSelectMac, _radioIP, atCmd, BasicEnum.enExeStatus.MANUALSENDASK);
        }
        /// <summary>
        /// Builds the frame around atCmd, records the expected state, logs the command unless in
        /// discovery, then sends.
        /// </summary>
        public static void SendGetCmd(string mac, string ip, string atCmd, BasicEnum.enExeStatus stat)
        {
            IPEndPoint iep = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string sendStr = "<" + mac + ">,<" + GetLocalMAC(csni) + ">," + atCmd;
            byte[] sendData = MyConvert.StringToByteArray(sendStr);
            // Set before sending. A reply may reach the receive thread as soon as the datagram
            // goes out, and it must find the new state.
            exeStatus = stat;
            if (stat != BasicEnum.enExeStatus.RADIO && DisplayMsg != null)
                DisplayMsg(atCmd);
            udp.Send(sendData, sendData.Length, iep);
        }
        public static void AskGetCmd(string recCmd, string JudgeStr, SetGetDelegate showDisplay)
        {
            // Logs everything after the first comma. For "<A>,<B>,+IP:x\r\n", the log shows
            // "<B>,+IP:x\r\n" with a six-space indent.
            if (DisplayMsg != null)
                DisplayMsg("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));
            // The delegate gets a value only if the expected prefix appears; otherwise the reply
            // is logged and nothing is stored.
            if (recCmd.Contains(JudgeStr))
            {
                string getValStr = GetStringVal(recCmd);
                if (showDisplay != null)
                    showDisplay(getValStr);
            }
            else
            {
            }
        }
        /// <summary>
        /// Builds "AT+KEY=value\r\n" with the value from getParam(null). A call with five arguments
        /// binds to this overload, because C# prefers the candidate that needs no default for an
        /// optional parameter.
        /// </summary>
        public static void SendSetCmd(string mac, string ip, BasicEnum.enExeStatus stat, string atCmd, SetGetDelegate getParam)
        {
            exeStatus = stat;
            IPEndPoint iep = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string sendStr = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam(null) + "\r\n";
            byte[] sendData = MyConvert.StringToByteArray(sendStr);
            // Logs from one character before the first 'T'. The MAC fields hold only hex digits
            // and colons, so that 'T' is the one in "AT", and the log starts at "AT+KEY=...".
            DisplayMsg(sendStr.Substring(sendStr.IndexOf('T') - 1, sendStr.Length - (sendStr.IndexOf('T') - 1)));
            udp.Send(sendData, sendData.Length, iep);
        }
        /// <summary>
        /// Like the overload above, but passes action to getParam, so the delegate can tell this
        /// call from a plain read of its value. Only calls with a sixth argument reach it.
        /// </summary>
        public static void SendSetCmd(string mac, string ip, BasicEnum.enExeStatus stat, string atCmd, SetGetDelegate getParam, string action = null)
        {
            exeStatus = stat;
            IPEndPoint iep = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string sendStr = "<" + mac + ">,<" + GetLocalMAC(csni) + ">,AT+" + atCmd + "=" + getParam(action) + "\r\n";
            byte[] sendData = MyConvert.StringToByteArray(sendStr);
            DisplayMsg(sendStr.Substring(sendStr.IndexOf('T') - 1, sendStr.Length - (sendStr.IndexOf('T') - 1)));
            udp.Send(sendData, sendData.Length, iep);
        }
        public static void AskSendSetCmd(string recCmd)
        {
            // Logs a set reply in the same format as AskGetCmd; DisplayMsg must be assigned.
            DisplayMsg("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));
            if (recCmd.Contains("OK\r\n"))
            {
            }
            else
            {
            }
        }
        #endregion
        #endregion
    }
}
