/*
 * Talks to networked devices over UDP using a text AT-command protocol, where each frame reads
 * "<target MAC>,<local MAC>,command\r\n" and goes to _radioIP port 5000, either as plain text or
 * AES-encrypted behind a fixed prefix. Before each send, the static exeStatus is set. One
 * background receive thread decodes every reply and hands it to ProssData, which switches on
 * exeStatus. Each reply therefore stores a value through a SetGetDelegate hook and then sends the
 * next command, so long read and write sequences run one request at a time. Discovery fills
 * _dicCDviceInfo, a polling thread paces firmware upgrades, and a countdown thread watches writes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Management;

using MyLib2018.BasicClass;
using MyLib2018.BasicEnum;
using System.Diagnostics;

namespace MyLib2018
{
    /// <summary>
    /// Every member is static, so there is one socket, one receive thread, one exeStatus and one
    /// eState. Only one exchange with one device can be in progress, because each reply is
    /// interpreted under whichever exeStatus was set last.
    /// </summary>
    public class NetworkRelay
    {
        /// <summary>
        /// 启动写超时检测
        /// </summary>
        public static void StartWriteTimeOutCheckThread()
        {
            // WriteEnd is cleared before the thread starts. Otherwise a true left over from the
            // previous write would make the new countdown loop exit at once.
            WriteEnd = false;
            // The counter is refilled so the new write gets the full window of 15 ticks. At one
            // tick per 20 ms, that is roughly 300 ms without an acknowledgement before an error is
            // reported.
            ResetWriteTimeOutCount();
            Thread TimeOutThread = new Thread(WriteTimeOutCheckThread);
            // As a background thread, the countdown does not keep the process alive when the main
            // form closes.
            TimeOutThread.IsBackground = true;
            TimeOutThread.Start();
        }
        /// <summary>
        /// 重置写超时次数
        /// </summary>
        public static void ResetWriteTimeOutCount()
        {
            // AskSendSetCmd calls this on every acknowledgement, so the 15 ticks measure the gap
            // since the last reply rather than the length of the whole write sequence.
            WriteTimeOutCount = 15;
        }
        /// <summary>
        /// 设置写结束标志
        /// </summary>
        public static void SetWriteEnd()
        {
            // The countdown loop reads this flag. ProssData sets it when a write sequence's final
            // reply arrives: SETDPORTASK without extFlag, SETAESKEYASK, SETTIMESW2ASK, SETSCSWASK
            // and SETDLYSWASK.
            WriteEnd = true;
        }
        /// <summary>
        /// 写超时计数线程
        /// </summary>
        public static void WriteTimeOutCheckThread()
        {
            // The loop runs until SetWriteEnd is called or the counter runs out. Each pass sleeps
            // 20 ms, decrements the shared counter and prints it with a millisecond timestamp to
            // the debug output.
            while (WriteEnd != true)
            {
                Thread.Sleep(20);
                WriteTimeOutCount--;
                Debug.Print(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "  -->  WriteTimeOutCount=" + WriteTimeOutCount.ToString());
                // Only the exact value 0 stops the loop. Example: 15 ticks pass with no
                // acknowledgement, about 300 ms plus the cost of the debug printing. The counter
                // reaches 0, SetErrState turns the current in-progress eState into its error
                // state, and the thread ends.
                if (WriteTimeOutCount == 0)
                {
                    SetErrState();
                    return;
                }
            }
        }
        // 启动升级超时
        public static void StartUpgradeTimeOutThread()
        {
            // Each call starts a new thread. Older timeout threads stop themselves through the
            // generation number checked in UpgradeTimeOutThread, so only the newest one acts.
            Thread TimeOutThread = new Thread(UpgradeTimeOutThread);
            TimeOutThread.IsBackground = true;
            TimeOutThread.Start();
        }
        /// <summary>
        /// 检测升级超时线程
        /// </summary>
        public static void UpgradeTimeOutThread()
        {
            // The pre-increment gives this thread its own generation number. As soon as another
            // timeout thread starts, upgradeTimeOutThreadNo moves past this value, and the loop
            // condition ends this thread within one 500 ms sleep.
            int threadNo = ++upgradeTimeOutThreadNo;   // 新的超时线程启动后，旧的退出
            // The deadline is set to now plus upgradeTimeOut.Interval and the end flag is cleared
            // before polling, so a deadline or flag left over from an earlier run cannot end this
            // one.
            ReSetTimeoutValue();
            SetUpgradeEndFlag(false);
            // This retry budget applies only to the version query after the last frame. Frame
            // resends are limited separately by Upgrade.MaxReSendNum.
            int tryNum = 5;
            while (upgradeTimeOut.UpgradeEnd != true && threadNo == upgradeTimeOutThreadNo)
            {
                // ReSetTimeoutValue moves the deadline forward whenever an UpData1 or UpData2
                // reply arrives or a frame is resent. Reaching the deadline therefore means the
                // current step got no answer in time.
                if (upgradeTimeOut.Timeout <= DateTime.Now)
                {
                    // 如果是升级过程超时，则重发
                    if (exeStatus == enExeStatus.UpData2)
                    {
                        // On a resend, ReSendNum and FrameNum are both incremented, and
                        // SendUpdateData sends the frame from GetUpgradeCmd and pushes the
                        // deadline forward. The continue skips the sleep, but the fresh deadline
                        // makes the next check fall through to sleeping. Once ReSendNum reaches
                        // MaxReSendNum, control drops to the error exit below.
                        if (upgradeBin.ReSendNum < Upgrade.MaxReSendNum)
                        {
                            upgradeBin.ReSendNum++;
                            upgradeBin.FrameNum++;
                            SendUpdateData();
                            continue;
                        }
                    }
                    // 升级成功后，重发
                    if (exeStatus == enExeStatus.ReadVersion2)
                    {
                        // After the last frame, the device is polled for its version, and each
                        // retry gets a 2-second deadline. Five retries therefore allow about 10
                        // more seconds before the upgrade is reported as failed.
                        if (tryNum > 0)
                        {
                            tryNum--;
                            ReSetTimeoutValue(2);
                            SendGetCmd(_currSelectMac, _radioIP, "AT+VER=?\r\n", enExeStatus.ReadVersion2, aesEN);
                            continue;
                        }
                    }
                    // Any other timeout, or running out of retries, re-enables the main form,
                    // shows UpgradeError and sets the end flag. The flag also stops any other poll
                    // that is still running.
                    MainFormEnable(true);
                    ShowState2Windows(EState.UpgradeError);
                    SetUpgradeEndFlag(true);
                    return;
                }

                // This is the poll interval, so a passed deadline is noticed up to 500 ms late.
                Thread.Sleep(500);
            }            
        }
        /// <summary>
        /// 重置超时值
        /// </summary>
        public static void ReSetTimeoutValue(int offsetTime = 0)
        {
            // An offsetTime of 0 selects the configured interval, because adding 0 leaves
            // upgradeTimeOut.Interval as it is. Any other value replaces the interval. Example:
            // ReSetTimeoutValue(4) after the last upgrade frame sets the deadline 4 seconds from
            // now, whatever Interval holds.
            if (offsetTime == 0)
            {
                upgradeTimeOut.Timeout = DateTime.Now.AddSeconds(upgradeTimeOut.Interval + offsetTime);
            }
            else
            {
                upgradeTimeOut.Timeout = DateTime.Now.AddSeconds(offsetTime);
            }
            
            return;
        }
        /// <summary>
        /// 设置升级结束标志
        /// </summary>
        /// <param name="flag"></param>
        public static void SetUpgradeEndFlag(bool flag)
        {
            // UpgradeTimeOutThread writes this at start and on failure, and the ReadVersion2 reply
            // writes it on success. The timeout loop reads it on every poll.
            upgradeTimeOut.UpgradeEnd = flag;
        }
        /// <summary>
        /// 获取本机Mac地址
        /// </summary>
        /// <returns></returns>
        public static string GetLocalMAC(CSimpleNetInfo sni)
        {
            // The all-zero text is returned while no card has been chosen yet, or when the adapter
            // reports an empty address.
            string mac="00:00:00:00:00:00";
            string temp="";
            // The address comes from NetCardTemp, which GetNetworkCardMac stores during discovery.
            // Every frame header built after discovery therefore carries that card's MAC as the
            // sender.
            if (NetCardTemp != null)
                temp = NetCardTemp.adapter.GetPhysicalAddress;
            // The physical address is expected as 12 hex characters without separators. For
            // example, "A1B2C3D4E5F6" becomes "A1:B2:C3:D4:E5:F6", the 17-character form used in
            // frame headers. A shorter non-empty string makes Substring throw.
            if (temp != "")
                mac = temp.Substring(0, 2) + ":" + temp.Substring(2, 2) + ":" + temp.Substring(4, 2)
                    + ":" + temp.Substring(6, 2) + ":" + temp.Substring(8, 2) + ":" + temp.Substring(10, 2);
            return mac;
        }
        /// <summary>
        /// 根据网卡信息获取Mac地址
        /// </summary>
        /// <param name="cardInfo"></param>
        /// <returns></returns>
        public static string GetNetworkCardMac(NetCardInfo cardInfo)
        {
            string mac = "00:00:00:00:00:00";
            // This has side effects. The card becomes NetCardTemp, which GetLocalMAC reads for
            // every later frame header, and currNetcardIp takes the card's first IPv4 address. An
            // empty IPv4List makes the index throw after NetCardTemp has already been set.
            NetCardTemp = cardInfo;
           
                string temp = cardInfo.adapter.GetPhysicalAddress;
                mac = temp.Substring(0, 2) + ":" + temp.Substring(2, 2) + ":" + temp.Substring(4, 2)
                    + ":" + temp.Substring(6, 2) + ":" + temp.Substring(8, 2) + ":" + temp.Substring(10, 2);
                currNetcardIp = cardInfo.IPv4List[0];

            return mac;
        }
        /// <summary>
        /// 搜索设备完成，清除搜索信息
        /// </summary>
        public static void ClearDicCDviceInfo()
        {
            // This empties the discovered-device map so the next search starts without the
            // previous results.
            if (_dicCDviceInfo.Count > 0)
                _dicCDviceInfo.Clear();
        }
        public static string GetStringVal(string recCmd)
        {
            // The value is cut from the first '+' to the '\r'. Example: "<mac>,<mac>,+VER:1.0\r\n"
            // becomes "+VER:1.0\r\n" and then "1.0". Cutting at '+' first keeps the colons inside
            // the MAC headers out of the search.
            string tempStr = recCmd.Substring(recCmd.IndexOf('+'));
            tempStr = tempStr.Substring(tempStr.IndexOf(':') + 1,
                                        tempStr.IndexOf('\r') - tempStr.IndexOf(':') - 1);
            return tempStr;
        }
        /// <summary>
        /// These hooks let each UI panel clear its own display. ClearControlsDisplay invokes the
        /// ones that are assigned, and ReadTriggerInfo calls the scene hook directly.
        /// </summary>
        public static CallBackDelegate ClearCfgControllerDisplayCallBack = null;
        public static CallBackDelegate ClearTimeControllerDisplayCallBack = null;
        public static CallBackDelegate ClearSceneControllerDisplayCallBack = null;
        public static CallBackDelegate ClearUpgradeControllerDisplayCallBack = null;
        /// <summary>
        /// Unassigned hooks are skipped. The rest run in a fixed order: configuration, time, scene,
        /// upgrade.
        /// </summary>
        public static void ClearControlsDisplay()
        {
            ClearCfgControllerDisplayCallBack?.Invoke();
            ClearTimeControllerDisplayCallBack?.Invoke();
            ClearSceneControllerDisplayCallBack?.Invoke();
            ClearUpgradeControllerDisplayCallBack?.Invoke();
        }
        /// <summary>
        /// 创建接收信息线程
        /// </summary>
        public static void CreateRecThread()
        {
            // The null check keeps the receive threads to at most one. StopRecThread must clear
            // the field before a new thread can be created.
            if (_clientRecThread == null)
            {
                _clientRecThread = new Thread(ClientRecThread);
                _clientRecThread.IsBackground = true;
                _clientRecThread.Start();
            }
        }
        /// <summary>
        /// 停止接收数据线程
        /// </summary>
        public static void StopRecThread()
        {
            if (_clientRecThread == null)
                return;
            
            // The thread is aborted and the field set to null, so the next CreateRecThread starts
            // a fresh receive loop on the current socket.
            _clientRecThread.Abort();
            _clientRecThread = null;
        }
        /// <summary>
        /// 接收本机端口数据
        /// </summary>
        public static void ClientRecThread()
        {
            // Receive fills remotePoint with each sender's address. That address, not the MAC
            // inside the frame, is passed on as the device IP.
            IPEndPoint remotePoint = new IPEndPoint(IPAddress.Any, 0);

            while (true)
            {               

                byte[] recBuff = null;

                // 接收数据
                try
                {
                    // Receive blocks on the current udp instance. When SendRadio closes or
                    // replaces the socket, the pending call throws and the thread returns, which
                    // is one way an old receive loop ends.
                    recBuff = udp.Receive(ref remotePoint);
                }
                catch
                {
                    return;
                }

                // An empty datagram also ends the thread instead of being skipped.
                if (recBuff.Length == 0)
                    return;

                // The raw bytes are copied into udpRecData, whose RecBuf feeds both decoding
                // attempts below.
                udpRecData.CopyData(recBuff);
                bool encryptyEN = false;
                string strBuf = string.Empty;

                // 先尝试解密，解密结果不是有效帧时按明文处理
                try
                {
                    // Decryption with aesKey is tried first. The result counts as a frame only if
                    // it contains "\r\n", ">," and "<". Anything else, or an exception from
                    // AESDecrypt2, falls back to reading the same bytes as plain text. encryptyEN
                    // records which form arrived, so discovery queries to that device use the same
                    // form.
                    strBuf = AESHelper.AESDecrypt2(udpRecData.RecBuf, aesKey).TrimEnd('\0');
                    if (!(strBuf.Contains("\r\n") && strBuf.Contains(">,")) || !strBuf.Contains("<"))
                    {
                        strBuf = MyConvert.ByteArrayToString(udpRecData.RecBuf);
                        encryptyEN = false;
                    }
                    else
                    {
                        encryptyEN = true;
                    }
                }
                catch
                {
                    strBuf = MyConvert.ByteArrayToString(udpRecData.RecBuf);
                }

                // Text without a newline is skipped before recvFlag is set and before SetBufIsNull
                // is called on udpRecData.
                if (!strBuf.Contains("\n"))
                    continue;

                // recvFlag tells RadioAT that the current card got an answer. It is set for any
                // text containing a newline, before the frame-shape checks below.
                recvFlag = true;
                udpRecData.SetBufIsNull();

                // 帧必须以'<'开头
                if (strBuf.IndexOf('<') != 0)
                    continue;

                // 帧头至少包含 "<" 和17位MAC地址
                if (strBuf.Length < 18)
                    continue;

                // CurrRecvTime is stamped only for frames that start with '<' and are at least 18
                // characters long.
                CurrRecvTime = DateTime.Now;
                // Characters 1 to 17 are the first bracketed MAC. For example,
                // "<AA:BB:CC:DD:EE:FF>,..." gives "AA:BB:CC:DD:EE:FF". It keys _dicCDviceInfo and
                // is the target MAC for follow-up queries.
                string MAC = strBuf.Substring(1, 17);
                // In the RADIO state, each answer triggers the next query for the same device,
                // with 100 ms pauses: OK, then VER, NAME, LINKSTAT and finally INTERFACE. A parse
                // exception is swallowed, so one malformed reply does not end the receive thread.
                if (exeStatus == enExeStatus.RADIO)
                {
                    try
                    {
                        if (strBuf.Contains("OK\r\n"))
                        {
                            // The card whose broadcast produced an OK is remembered as
                            // SelectCardInfo. A non-null SelectCardInfo also stops RadioAT from
                            // trying further cards.
                            SelectCardInfo = NetCardTemp;
                            AskRadioAT(strBuf, MAC, remotePoint.Address.ToString(), encryptyEN);
                            Thread.Sleep(100);
                            // The query is sent in the form the device used (encryptyEN). Passing
                            // RADIO keeps exeStatus in discovery mode, so the answer comes back
                            // into this branch.
                            SendGetCmd(MAC, remotePoint.Address.ToString(), "AT+VER=?\r\n", enExeStatus.RADIO, encryptyEN);
                        }
                        else if (strBuf.Contains("+VER:"))
                        {
                            UpdateDeviceVerInfo(MAC,GetString(strBuf));
                            // A version string containing BOOT refreshes the device's list row
                            // right away, before its name arrives.
                            if (strBuf.Contains("BOOT"))
                                ShowdgvDeviceList?.Invoke(MAC);
                            Thread.Sleep(100);
                            SendGetCmd(MAC, remotePoint.Address.ToString(), "AT+NAME=?\r\n", enExeStatus.RADIO, encryptyEN);        
                        }
                        else if (strBuf.Contains("+NAME:"))
                        {
                            UpdateDeviceNameInfo(MAC, GetString(strBuf));
                            Thread.Sleep(100);
                            SendGetCmd(MAC, remotePoint.Address.ToString(), "AT+LINKSTAT=?\r\n", enExeStatus.RADIO, encryptyEN);    
                        }
                        else if (strBuf.Contains("+LINKSTAT:"))
                        {
                            UpdateDeviceLinkStatInfo(MAC, GetString(strBuf));
                            Thread.Sleep(100);
                            SendGetCmd(MAC, remotePoint.Address.ToString(), "AT+INTERFACE=?\r\n", enExeStatus.RADIO, encryptyEN);

                        }
                        else if (strBuf.Contains("+INTERFACE:"))
                        {
                            // Example: "<mac>,<mac>,+INTERFACE:4,2\r\n" is split at '+' to give
                            // "INTERFACE:4,2\r\n", then at ':' to give "4,2\r\n", then at ',' to
                            // give "4" and "2\r\n". The trailing CRLF is dropped, and the device
                            // gets 4 outputs and 2 inputs.
                            string[] tempString1 = strBuf.Split(new char[] { '+' });
                            string[] tempString2 = tempString1[1].Split(new char[] { ':' });
                            string[] tempString3 = tempString2[1].Split(new char[] { ',' });
                            tempString3[1] = tempString3[1].Substring(0, tempString3[1].Length - 2);
                            UpdateInputOutput(MAC, Convert.ToInt32(tempString3[0]),
                                                    Convert.ToInt32(tempString3[1]));
                        }  
                    }
                    catch
                    {

                    }
                }
                else
                {
                    try
                    {
                        // Outside discovery, one datagram may carry several reply lines. Each
                        // non-empty line gets its '\n' back and goes to ProssData under the
                        // current exeStatus, and every line uses the MAC from the datagram's first
                        // header. Exceptions are swallowed here too.
                        string[] arrayStr = strBuf.Split(new char[] { '\n' });
                        foreach (string str in arrayStr)
                        {
                            if (str == null || str == "")
                                continue;
                            strBuf = str + "\n";
                            ProssData(MAC, remotePoint.Address.ToString(), strBuf, encryptyEN);
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }
         /// <summary>
         /// 得到返回值
         /// </summary>
         /// <param name="recvCmd"></param>
         /// <returns></returns>
        public static string GetString(string recvCmd)
        {
            // Example: "<mac>,<mac>,+NAME:Hall\r\n" splits at '+' into "NAME:Hall\r\n", then at
            // ':' into "Hall\r\n", and the last two characters are dropped to give "Hall". A value
            // that itself contains ':' is cut at its first colon.
            string[] tempString1 = recvCmd.Split(new char[] { '+' });
            string[] tempString2 = tempString1[1].Split(new char[] { ':' });
            tempString2[1] = tempString2[1].Substring(0, tempString2[1].Length - 2);
            return tempString2[1];
        }
        /// <summary>
        /// 处理返回来的消息
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="ip"></param>
        /// <param name="recCmd"></param>
        /// <param name="encryptyEN"></param>
        public static void ProssData(string mac, string ip, string recCmd, bool encryptyEN = false)
        {
            // The reply is interpreted according to the exeStatus set by the command that
            // requested it. Most cases end by sending the next command, which sets a new
            // exeStatus, so the next reply reaches the next case.
            switch (exeStatus)
            {
                // This starts the configuration read chain. Each GET…ASK case stores its value
                // through AskGetCmd and then asks for the next item, so one AT+DHCP=? walks the
                // whole list: DHCP, GATEWAY, MASK, IP, DYNPORT, PORT, MODEL, DNSEN, DIP or
                // DOMAINNAME, DPORT, and then, with extFlag, LINKSTAT through WGPARAM.
                case enExeStatus.GETDHCPASK:
                    // The first reply of the read chain re-enables the controls and calls
                    // ResetControls with false before any value is stored.
                    controlsEnable?.Invoke(true);
                    ResetControls?.Invoke(false);
                    AskGetCmd(recCmd, "+DHCP:", SetGetDHCP);
                    // 得到网关
                    SendGetCmd(mac, ip, "AT+GATEWAY=?\r\n", enExeStatus.GETGATEWAYASK, aesEN);
                    break;

                case enExeStatus.GETGATEWAYASK:
                    AskGetCmd(recCmd, "+GATEWAY:", SetGetGateWay);
                    // 得到子网掩码
                    SendGetCmd(mac, ip, "AT+MASK=?\r\n", enExeStatus.GETMASKASK, aesEN);
                    break;

                case enExeStatus.GETMASKASK:
                    AskGetCmd(recCmd, "+MASK:", SetGetMask);
                    // 得到本机IP地址
                    SendGetCmd(mac, ip, "AT+IP=?\r\n", enExeStatus.GETIPASK, aesEN);
                    break;

                case enExeStatus.GETIPASK:
                    AskGetCmd(recCmd, "+IP:", SetGetIP);
                    // 得到动态端口
                    SendGetCmd(mac, ip, "AT+DYNPORT=?\r\n", enExeStatus.GETDYNPORTASK, aesEN);
                    break;

                case enExeStatus.GETDYNPORTASK:
                    AskGetCmd(recCmd, "+DYNPORT:", SetGetDynPort);
                    // 得到本机端口
                    SendGetCmd(mac, ip, "AT+PORT=?\r\n", enExeStatus.GETPORTASK, aesEN);
                    break;

                case enExeStatus.GETPORTASK:
                    AskGetCmd(recCmd, "+PORT:", SetGetPort);
                    // 得到模块型号
                    SendGetCmd(mac, ip, "AT+MODEL=?\r\n", enExeStatus.GETMODELASK, aesEN);
                    break;

                case enExeStatus.GETMODELASK:
                    AskGetCmd(recCmd, "+MODEL:", SetGetModel);
                    // 得到DNS使能
                    SendGetCmd(mac, ip, "AT+DNSEN=?\r\n", enExeStatus.GETDNSENASK, aesEN);
                    break;

                case enExeStatus.GETDNSENASK:
                    AskGetCmd(recCmd, "+DNSEN:", SetGetDNSEN);
                    // 判断DNS               
                    if (SetGetDNSEN(null) == "0")
                    {
                        SendGetCmd(mac, ip, "AT+DIP=?\r\n", enExeStatus.GETDIPASK, aesEN);
                    }
                    else
                    {
                        SendGetCmd(mac, ip, "AT+DOMAINNAME=?\r\n", enExeStatus.GETDIPASK, aesEN);
                    }
                    break;

                case enExeStatus.GETDIPASK:
                    if (SetGetDNSEN(null) == "0")
                        AskGetCmd(recCmd, "+DIP:", SetGetDIPandDomainName);
                    else
                        AskGetCmd(recCmd, "+DOMAINNAME:", SetGetDIPandDomainName);
                    // 得到目标 端口
                    SendGetCmd(mac, ip, "AT+DPORT=?\r\n", enExeStatus.GETDPORTASK, aesEN);
                    break;

                case enExeStatus.GETDPORTASK:
                    AskGetCmd(recCmd, "+DPORT:", SetGetDPort);
                    
                    // 得到网关联动功能
                    if (extFlag)
                    {
                        SendGetCmd(mac, ip, "AT+LINKSTAT=?\r\n", enExeStatus.GETLINKSTATASK, aesEN);
                    }
                    break;
                case enExeStatus.GETLINKSTATASK:
                    AskGetCmd(recCmd, "+LINKSTAT:", SetGetLinkStat);
                    // 得到使用上行命令上传网关数据
                    SendGetCmd(mac, ip, "AT+KPUPLOAD=?\r\n", enExeStatus.GETKPUPLOADASK, aesEN);
                    break;

                case enExeStatus.GETKPUPLOADASK:
                    AskGetCmd(recCmd, "+KPUPLOAD:", SetGetKpUpload);
                    //得到遥控上传时，保存时间
                    SendGetCmd(mac, ip, "AT+KPKEEP=?\r\n", enExeStatus.GETKPKEEPASK, aesEN);
                    break;

                case enExeStatus.GETKPKEEPASK:
                    AskGetCmd(recCmd, "+KPKEEP:", SetGetKpkeep);
                    // 得到邦定主机
                    SendGetCmd(mac, ip, "AT+TCPREG=?\r\n", enExeStatus.GETTCPREGASK, aesEN);
                    break;

                case enExeStatus.GETTCPREGASK:
                    AskGetCmd(recCmd, "+TCPREG:", SetGetTcpreg);
                    //得到用户名和密码
                    SendGetCmd(mac, ip, "AT+USRREG=?\r\n", enExeStatus.GETUSRREGASK, aesEN);
                    break;

                case enExeStatus.GETUSRREGASK:
                    AskGetCmd(recCmd, "+USRREG:", SetGetUsrreg);
                    //得到模块名称
                    SendGetCmd(mac, ip, "AT+NAME=?\r\n", enExeStatus.GETNAMEASK, aesEN);
                    break;

                case enExeStatus.GETNAMEASK:
                    AskGetCmd(recCmd, "+NAME:", SetGetName);
                    //得到WID
                    SendGetCmd(mac, ip, "AT+WID=?\r\n", enExeStatus.GETWIDASK, aesEN);
                    break;

                case enExeStatus.GETWIDASK:
                    AskGetCmd(recCmd, "+WID:", SetGetWID);
                    //得到网络模式
                    SendGetCmd(mac, ip, "AT+HEART=?\r\n", enExeStatus.GETHEARTASK, aesEN);
                    break;

                case enExeStatus.GETHEARTASK:
                    AskGetCmd(recCmd, "+HEART:", SetGetHeart);
                    //得到心跳时间
                    SendGetCmd(mac, ip, "AT+THEARTDT=?\r\n", enExeStatus.GETTHEARTDTASK, aesEN);
                    break;

                case enExeStatus.GETTHEARTDTASK:
                    AskGetCmd(recCmd, "+THEARTDT:", SetGetTHearTDT);
                    //得到网关状态上传时间
                    SendGetCmd(mac, ip, "AT+GANGCON=?\r\n", enExeStatus.GETGANGCONASK, aesEN);
                    break;

                case enExeStatus.GETGANGCONASK:
                    AskGetCmd(recCmd, "+GANGCON:", SetGetGangCon);
                    SendGetCmd(mac, ip, "AT+OCMOD=?\r\n", enExeStatus.GETOCMODASK, aesEN);
                    break;

                // The chain continues at GETUARTASK further down the switch; the order of cases in
                // the switch has no effect on the sequence.
                case enExeStatus.GETOCMODASK:
                    AskGetCmd(recCmd, "+OCMOD:", SetGetOCMOD);
                    //得到数据帧
                    SendGetCmd(mac, ip, "AT+UART=?\r\n", enExeStatus.GETUARTASK, aesEN);
                    break;

                // Time-switch replies are stored through SetGetTimeSw. readAllTimeSwFlag then
                // decides whether to ask for more channels: 1 and 3 continue, and any other value
                // stops after this reply. These requests always go unencrypted.
                case enExeStatus.GETTIMESWASK:
                    Debug.WriteLine(recCmd);
                    AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw);

                    // Mode 1 reads channels in order. Each reply raises timeSwCh and asks for that
                    // channel with ",1?". Once the request for channel 16 has been sent, the flag
                    // drops to 0, so that channel's reply ends the sequence. Example: timeSwCh
                    // goes from 15 to 16, the channel-16 request is sent, and the flag becomes 0.
                    if (readAllTimeSwFlag == 1)
                    {
                        timeSwCh++;
                        Debug.WriteLine(timeSwCh);
                        SendGetCmd(_currSelectMac, _radioIP, @"AT+TIMESW=" + timeSwCh.ToString() + ",1?\r\n", enExeStatus.GETTIMESWASK, false);
                        if (timeSwCh >= 16)
                            readAllTimeSwFlag = 0;
                    }
                    else if (readAllTimeSwFlag == 3)
                    {
                        // Mode 3 reads channels up to 16 with ",1?" and then starts again at
                        // channel 1 with ",3?" under GETTIMESW2ASK. Example: after channel 16
                        // answers, timeSwCh becomes 17, which exceeds 16, so it is reset to 1 and
                        // "AT+TIMESW=1,3?" is sent.
                        timeSwCh++;
                        if (timeSwCh > 16)
                        {
                            timeSwCh = 1;
                            SendGetCmd(_currSelectMac, _radioIP, @"AT+TIMESW=" + timeSwCh.ToString() + ",3?\r\n", enExeStatus.GETTIMESW2ASK, false);
                        }
                        else
                        {
                            SendGetCmd(_currSelectMac, _radioIP, @"AT+TIMESW=" + timeSwCh.ToString() + ",1?\r\n", enExeStatus.GETTIMESWASK, false);
                        }
                    }
                    break;
                case enExeStatus.GETOUTCHNUMASK:
                    // A reply containing '+' is converted into OutPutChNum from the text between
                    // the first ':' and the following '\r', and then ReadTimeSw runs the
                    // GetTimeInfo hook. OutPutChNum also bounds the KPPARAM reads below.
                    if (recCmd.Contains("+"))
                    {
                        string[] tempString = recCmd.Split(new char[] { ':' });
                        tempString[1] = tempString[1].Substring(0, tempString[1].IndexOf('\r'));
                        OutPutChNum = Convert.ToInt32(tempString[1]);
                        ReadTimeSw();
                    }
                    break;

                // The second time-switch form is stored, and CheckResult then shows the end or
                // error state for the current operation.
                case enExeStatus.GETTIMESW2ASK:
                    AskGetCmd(recCmd, "+TIMESW:", SetGetTimeSw2);
                    CheckResult(recCmd);
                    break;
                case enExeStatus.GETTIRRGERASK:
                    // The judge string is only "+", so any reply with a plus sign reaches
                    // SetGetTrigger.
                    AskGetCmd(recCmd, "+", SetGetTrigger);
                    break;

                case enExeStatus.GETUARTASK:
                    AskGetCmd(recCmd, "+UART:", SetGetUART);
                    //得到数据帧
                    SendGetCmd(mac, ip, "AT+UARTMOD=?\r\n", enExeStatus.GETUARTMODASK, aesEN);
                    break;

                case enExeStatus.GETUARTMODASK:
                    // Both "+USARTMOD:" and "+UARTMOD:" replies are accepted for this setting and
                    // stored through SetGetUARTMod.
                    if (recCmd.Contains("+USARTMOD:"))
                    {
                        AskGetCmd(recCmd, "+USARTMOD:", SetGetUARTMod);
                    }
                    else
                    {
                        AskGetCmd(recCmd, "+UARTMOD:", SetGetUARTMod);
                    }
                    SendGetCmd(mac, ip, "AT+TIME=?\r\n", enExeStatus.GETTIMEASK, aesEN);
                    break;
                case enExeStatus.GETTIMEASK:
                    AskGetCmd(recCmd, "+TIME:", SetGetTime);
                    SendGetCmd(mac, ip, "AT+MBEN=?\r\n", enExeStatus.GETMODBUSASK, aesEN);
                    break;

                case enExeStatus.GETMODBUSASK:
                    AskGetCmd(recCmd, "+MBEN:", SetGetModBus);
                    SendGetCmd(mac, ip, "AT+NTPEN=?\r\n", enExeStatus.GETNTPENASK, aesEN);
                    break;

                case enExeStatus.GETNTPENASK:
                    AskGetCmd(recCmd, "+NTPEN:", SetGetNtpEn);
                    SendGetCmd(mac, ip, "AT+NTPSTA=?\r\n", enExeStatus.GETNTPSTATASK, aesEN);
                    break;

                case enExeStatus.GETNTPSTATASK:
                    AskGetCmd(recCmd, "+NTPSTA:", SetGetNtpStat);
                    SendGetCmd(mac, ip, "AT+DLYUNIT=?\r\n", enExeStatus.GETDLYUNITASK, aesEN);
                    break;

                case enExeStatus.GETDLYUNITASK:
                    AskGetCmd(recCmd, "+DLYUNIT:", SetGetUnitTime);
                    SendGetCmd(mac, ip, "AT+WGPARAM=?\r\n", enExeStatus.GETWGPARAMASK, aesEN);                   
                    break;
                // WGPARAM is the last item of the read chain. CheckResult ends it: CfgReading has
                // no error counterpart in SetErrState, so even an ERROR reply leaves eState
                // unchanged and it becomes CfgReadEnd.
                case enExeStatus.GETWGPARAMASK:
                    AskGetCmd(recCmd, "+WGPARAM:", SetGetWG);
                    CheckResult(recCmd);
                    break;
                // A reply to the key query is accepted without being stored or shown.
                case enExeStatus.GETAESKEYASK:
                    break;

                // Sequence and loop parameter reads each take a single reply. The value is stored
                // and CheckResult reports the read as finished.
                case enExeStatus.GETSCSWASK:
                    AskGetCmd(recCmd, "+SCSW:", SetGetSCSW);
                    CheckResult(recCmd);
                    break;

                case enExeStatus.GETDLYSWASK:
                    AskGetCmd(recCmd, "+DLYSW", SetGetDLYSW);
                    CheckResult(recCmd);
                    break;

                // This starts the ad-hoc read chain: WID, then HOSTMOD, then SLAVEMOD, after which
                // the per-channel parameters are requested with AT+KPPARAM0=?.
                case enExeStatus.GETNWWID:
                    AskGetCmd(recCmd, "+WID:", SetGetNwWid);
                    SendGetCmd(mac, ip, "AT+HOSTMOD=?\r\n", enExeStatus.GETHOSTMODE, aesEN);
                    break;

                case enExeStatus.GETHOSTMODE:
                    AskGetCmd(recCmd, "+HOSTMOD:", SetGetHostMod);
                    SendGetCmd(mac, ip, "AT+SLAVEMOD=?\r\n", enExeStatus.GETSLAVEMODE, aesEN);
                    break;

                case enExeStatus.GETSLAVEMODE:
                    AskGetCmd(recCmd, "+SLAVEMOD:", SetGetSlaveMod);
                    SendGetCmd(mac, ip, "AT+KPPARAM0=?\r\n", enExeStatus.GETRESPCHXPARAM, aesEN);
                    // EnableRespControl(false) runs once the slave mode has been stored and the
                    // channel-parameter query sent.
                    EnableRespControl(false);
                    break;

                case enExeStatus.GETRESPCHXPARAM:
                    // Example: for "+KPPARAM3:xyz\r\n", the key after '+' is "KPPARAM3". Dropping
                    // its first 7 characters leaves "3", which becomes respChParamReadIndex 2, and
                    // "xyz" goes to SetGetRespChParam. When the channel number reaches
                    // OutPutChNum, the index is reset to 0 and AdHocReadEnd is shown.
                    recCmd = recCmd.Split(new char[] { '+' })[1];
                    string[] tempString0 = recCmd.Split(new char[] { ':' });
                    string tempString1 = tempString0[0].Substring(7, tempString0[0].Length - 7);
                    string tempString2 = tempString0[1].Substring(0, tempString0[1].IndexOf('\r'));
                    respChParamReadIndex = Convert.ToInt32(tempString1) - 1;
                    SetGetRespChParam(tempString2);
                    if (Convert.ToInt32(tempString1) >= OutPutChNum)
                    {
                        respChParamReadIndex = 0;
                        ShowState2Windows(EState.AdHocReadEnd);// "读取组网控制参数完成！";
                    }
                    break;

                case enExeStatus.GETLINKAGE:
                    // An ERROR reply only shows the read error. Otherwise the key after '+' loses
                    // its first 7 characters to leave the port number. The value loses its
                    // trailing CRLF, or just its last character if no CRLF is present, and
                    // SetGetLinkAge receives "port,value".
                    if (recCmd.Contains("ERROR"))
                    {
                        ShowState2Windows(EState.LinkAgeReadErr);
                    }
                    else
                    {
                        ShowState2Windows(EState.LinkAgeReadEnd);// "读取联动控制参数完成！";
                        string[] tempString3 = recCmd.Split(new char[] { '+' })[1].Split(new char[] { ':' });
                        string portNum = tempString3[0].Substring(7, tempString3[0].Length - 7);
                        string linkCmd = "";
                        if(tempString3[1].Contains("\r\n"))
                        {
                             linkCmd = tempString3[1].Substring(0, tempString3[1].Length - 2);
                        }else
                        {
                            linkCmd = tempString3[1].Substring(0, tempString3[1].Length - 1);
                        }                      
                        SetGetLinkAge(portNum + "," + linkCmd);
                    }
                    break;

                case enExeStatus.GETIFSWASK:
                    // IfswReadEnd is shown on the first reply while eState is IfswReading. Later
                    // replies still reach SetGetIfsw, because eState has already moved on.
                    if (EState.IfswReading == eState)
                    {
                        ShowState2Windows(EState.IfswReadEnd); // "读取条件控制参数完成！";
                    }
                    AskGetCmd(recCmd, "+IFSW:", SetGetIfsw);
                    break;

                // This starts the configuration write chain. Each SET…ASK case refills the write
                // countdown through AskSendSetCmd, waits dlyTimems (30 ms by default) and sends
                // the next setting, whose value SendSetCmd gets by calling its SetGetDelegate.
                // When DHCP reads back "0", gateway, mask and IP are written; otherwise the chain
                // jumps straight to DYNPORT.
                case enExeStatus.SETDHCPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    if (SetGetDHCP(null) == "0")
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETGATEWAYASK, "GATEWAY", SetGetGateWay, aesEN);
                    else
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDYNPORTASK, "DYNPORT", SetGetDynPort, aesEN);
                    break;

                case enExeStatus.SETGATEWAYASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETMASKASK, "MASK", SetGetMask, aesEN);
                    break;

                case enExeStatus.SETMASKASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETIPASK, "IP", SetGetIP, aesEN);
                    break;

                case enExeStatus.SETIPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDYNPORTASK, "DYNPORT", SetGetDynPort, aesEN);
                    break;

                case enExeStatus.SETDYNPORTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    // 动态端口关时，设置端口
                    if(SetGetDynPort(null) == "0")
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETPORTASK, "PORT", SetGetPort, aesEN);
                    else
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETMODELASK, "MODEL", SetGetModel, aesEN);
                    break;

                case enExeStatus.SETPORTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETMODELASK, "MODEL", SetGetModel, aesEN);
                    break;

                case enExeStatus.SETMODELASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDNSENASK, "DNSEN", SetGetDNSEN, aesEN);
                    break;

                case enExeStatus.SETDNSENASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    // A non-zero DNSEN writes the domain name, and "0" writes the destination IP.
                    // Both acknowledgements share the next case, which continues with DPORT.
                    if (SetGetDNSEN(null) != "0")
                    {
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDOMAINNAMEASK, "DOMAINNAME", SetGetDIPandDomainName, aesEN);
                    }
                    else
                    {
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDIPASK, "DIP", SetGetDIPandDomainName, aesEN);
                    }
                    
                    break;

                case enExeStatus.SETDIPASK:
                case enExeStatus.SETDOMAINNAMEASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDPORTASK, "DPORT", SetGetDPort, aesEN);
                    break;

                case enExeStatus.SETDPORTASK:
                    AskSendSetCmd(recCmd);
                    // Without extFlag, the write ends at DPORT. The read-back starts from GATEWAY,
                    // which changes exeStatus, and then CheckResult shows CfgWriteEnd or
                    // CfgWriteErr and the countdown is stopped. With extFlag, the chain continues
                    // with KPUPLOAD.
                    if (extFlag)
                    {
                        Thread.Sleep(dlyTimems);
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETKPUPLOADASK, "KPUPLOAD", SetGetKpUpload, aesEN);
                    }
                    else
                    {
                        SendGetCmd(_currSelectMac, _radioIP, "AT+GATEWAY=?\r\n", enExeStatus.GETGATEWAYASK, aesEN);
                        CheckResult(recCmd);
                        SetWriteEnd();//结束写超时检测
                    }
                    break;

                case enExeStatus.SETKPUPLOADASK:
                    // From here on, each acknowledgement leads to the next extended setting:
                    // KPKEEP, TCPREG, USRREG, NAME, WID, HEART, THEARTDT, GANGCON, OCMOD, UART,
                    // UARTMOD, TIME, MBEN, NTPEN, DLYUNIT, WGPARAM and finally AESKEY.
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETKPKEEPASK, "KPKEEP", SetGetKpkeep, aesEN);
                    break;

                case enExeStatus.SETKPKEEPASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETTCPREGASK, "TCPREG", SetGetTcpreg, aesEN);
                    break;

                case enExeStatus.SETTCPREGASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETUSRREGASK, "USRREG", SetGetUsrreg, aesEN);
                    break;

                case enExeStatus.SETUSRREGASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETNAMEASK, "NAME", SetGetName, aesEN);
                    break;

                case enExeStatus.SETNAMEASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETWIDASK, "WID", SetGetWID, aesEN);
                    break;

                case enExeStatus.SETWIDASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETHEARTASK, "HEART", SetGetHeart, aesEN);
                    break;

                case enExeStatus.SETHEARTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETTHEARTDTASK, "THEARTDT", SetGetTHearTDT, aesEN);
                    break;

                case enExeStatus.SETTHEARTDTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETGANGCONASK, "GANGCON", SetGetGangCon, aesEN);
                    break;

                case enExeStatus.SETGANGCONASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETOCMODASK, "OCMOD", SetGetOCMOD, aesEN);
                    break;

                case enExeStatus.SETOCMODASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETUARTASK, "UART", SetGetUART, aesEN);
                    break;

                case enExeStatus.SETUARTASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETUARTMODASK, "UARTMOD", SetGetUARTMod, aesEN);
                    break;

                case enExeStatus.SETUARTMODASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETTIMEASK, "TIME", SetGetTime, aesEN);
                    break;

                case enExeStatus.SETTIMEASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);

                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETMODBUSASK, "MBEN", SetGetModBus, aesEN);
                    break;

                case enExeStatus.SETMODBUSASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETNTPENASK, "NTPEN", SetGetNtpEn, aesEN);
                    break;

                case enExeStatus.SETNTPENASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETDLYUNITASK, "DLYUNIT", SetGetUnitTime, aesEN);
                    break;

                case enExeStatus.SETDLYUNITASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);

                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETWGPARAMASK, "WGPARAM", SetGetWG, aesEN);
                    break;

                case enExeStatus.SETWGPARAMASK:
                    AskSendSetCmd(recCmd);
                    Thread.Sleep(dlyTimems);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETAESKEYASK, "AESKEY", SetGetAesKey,aesEN);
                    break;

                case enExeStatus.SETAESKEYASK:
                    AskSendSetCmd(recCmd);
                    // This is the last write step. Only the first character of the key setting
                    // decides outgoing encryption: a value starting with "1" sets aesEN to true,
                    // and anything else, including an empty string, sets it to false. The gateway
                    // read-back sent right after already uses the new mode.
                    string temp = SetGetAesKey(null);
                    if (temp.Length > 1)
                        temp = temp.Substring(0, 1);
                    aesEN = temp == "1";
                    UpdateEncryptyEn2dgv?.Invoke(_currSelectMac);
                    // The device list is updated with the new encryption flag, and RecordRelayBody
                    // runs before the read-back starts.
                    RecordRelayBody();
                    SendGetCmd(_currSelectMac, _radioIP, "AT+GATEWAY=?\r\n", enExeStatus.GETGATEWAYASK, aesEN);
                    CheckResult(recCmd);
                    SetWriteEnd();//结束写超时检测
                    break;

                // Writing the first time-switch form only acknowledges. The second form finishes
                // the operation: it shows the result, stops the countdown and clears the timer
                // group id.
                case enExeStatus.SETTIMESWASK:
                    AskSendSetCmd(recCmd);
                    break;
                case enExeStatus.SETTIMESW2ASK:
                    AskSendSetCmd(recCmd);
                    CheckResult(recCmd);
                    SetWriteEnd();//结束写超时检测
                    ClearTimerGroupId();
                    break;

                case enExeStatus.SETSCSWASK:
                    // The reply is matched against whichever sequence operation eState shows.
                    // ShowState2Windows changes eState, so the later checks in this case no longer
                    // match. eState is then an end or error state that neither SetErrState nor
                    // SetEndState maps, so CheckResult leaves it as it is.
                    if (EState.SequenceAdding == eState)
                    {
                        if (recCmd.Contains("ERROR"))
                            ShowState2Windows(EState.SequenceAddErr);
                        else
                            ShowState2Windows(EState.SequenceAddEnd);
                    }
                    if (EState.SequenceDeling == eState)
                    {
                        if (recCmd.Contains("ERROR"))
                            ShowState2Windows(EState.SequenceDelErr);
                        else
                            ShowState2Windows(EState.SequenceDelEnd);
                    }
                    if (EState.SequencePlaying == eState)
                    {
                        if (recCmd.Contains("ERROR"))
                            ShowState2Windows(EState.SequencePlayErr);
                        else
                            ShowState2Windows(EState.SequencePlayEnd);
                    }
                    if (EState.SequenceStoping == eState)
                    {
                        if (recCmd.Contains("ERROR"))
                            ShowState2Windows(EState.SequenceStopErr);
                        else
                            ShowState2Windows(EState.SequenceStopEnd);
                    }
                    AskSendSetCmd(recCmd);
                    CheckResult(recCmd);
                    SetWriteEnd();//结束写超时检测
                    ClearSequenceGroupId();
                    break;

                case enExeStatus.SETDLYSWASK:
                    // This is the same pattern as the sequence case. One of the four loop
                    // operations gets its end or error message, and the later checks and
                    // CheckResult then find no matching state.
                    if (EState.LoopAdding == eState)
                    {
                        if (recCmd.Contains("ERROR"))
                            ShowState2Windows(EState.LoopAddErr);  //"添加循环控制参数出错，请检查参数！");
                        else
                            ShowState2Windows(EState.LoopAddEnd);  //添加循环控制参数完成！");
                    }
                    if (EState.LoopDeling == eState)
                    {
                        if (recCmd.Contains("ERROR"))
                            ShowState2Windows(EState.LoopDelErr); //删除循环控制参数出错，请重新操作！");
                        else
                            ShowState2Windows(EState.LoopDelEnd); //删除循环控制参数完成！");
                    }
                    if (EState.LoopPlaying == eState)
                    {
                        if (recCmd.Contains("ERROR"))
                            ShowState2Windows(EState.LoopPlayErr);
                        else
                            ShowState2Windows(EState.LoopPlayEnd);
                    }
                    if (EState.LoopStoping == eState)
                    {
                        if (recCmd.Contains("ERROR"))
                            ShowState2Windows(EState.LoopStopErr);
                        else
                            ShowState2Windows(EState.LoopStopEnd);
                    }
                    AskSendSetCmd(recCmd);
                    CheckResult(recCmd);
                    SetWriteEnd();//结束写超时检测
                    ClearLoopGroupId();
                    break;
                // This is the ad-hoc write chain: WID, HOSTMOD and SLAVEMOD, then channel
                // parameters KPPARAM1 onward. These steps do not wait dlyTimems between sends.
                case enExeStatus.SETNWWID:
                    AskSendSetCmd(recCmd);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETHOSTMODE, "HOSTMOD", SetGetHostMod, aesEN);
                    break;

                case enExeStatus.SETHOSTMODE:
                    AskSendSetCmd(recCmd);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETSLAVEMODE, "SLAVEMOD", SetGetSlaveMod, aesEN);
                    break;

                case enExeStatus.SETSLAVEMODE:
                    AskSendSetCmd(recCmd);
                    SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETRESPCHXPARAM,
                                "KPPARAM" + (respChParamWriteIndex + 1).ToString(), SetGetRespChParam, aesEN);
                    break;

                case enExeStatus.SETRESPCHXPARAM:
                    AskSendSetCmd(recCmd);
                    // respChParamWriteIndex counts acknowledged channels. Writes go to KPPARAM1
                    // through KPPARAM16 (index + 1), always 16 of them whatever OutPutChNum holds.
                    // After the 16th acknowledgement, the index is reset and GetAdHocParam reads
                    // the values back.
                    respChParamWriteIndex++;
                    if (respChParamWriteIndex < 16)
                        SendSetCmd(_currSelectMac, _radioIP, enExeStatus.SETRESPCHXPARAM,
                                    "KPPARAM" + (respChParamWriteIndex + 1).ToString(), SetGetRespChParam, aesEN);
                    else
                    {
                        ShowState2Windows(EState.AdHocWriteEnd);
                        respChParamWriteIndex = 0;
                        GetAdHocParam();
                    }
                    break;
                case enExeStatus.SETLINKAGE:
                    if (recCmd.Contains("ERROR"))
                    {
                        ShowState2Windows(EState.LinkAgeWriteErr);
                    }
                    else
                        ShowState2Windows(EState.LinkAgeWriteEnd);
                    AskSendSetCmd(recCmd);
                    // LinkAgeWriteIndex, which the hooks maintain, decides whether SetLinkAgeState
                    // writes another entry or GetLinkAgeState reads everything back.
                    if (LinkAgeWriteIndex > 0)
                        SetLinkAgeState();
                    else
                        GetLinkAgeState();
                    break;

                case enExeStatus.SETIFSWASK:
                    // 添加应答
                    if (recCmd.Contains("ERROR"))
                    {
                        if (EState.IfswAdding == eState)
                        {
                            ShowState2Windows(EState.IfswAddErr); // 添加条件控制参数错误，请重新操作！");
                        }
                        if (EState.IfswDeling == eState)
                        {
                            ShowState2Windows(EState.IfswDelErr); //  删除条件控制参数错误，请重新操作！");
                        }
                    }
                    else
                    {
                        if (EState.IfswAdding == eState)
                        {
                            ShowState2Windows(EState.IfswAddEnd); //  添加条件控制参数完成！");
                        }
                        if (EState.IfswDeling == eState)
                        {
                            ShowState2Windows(EState.IfswDelEnd); // 删除条件控制参数完成！");
                        }
                        AskSendSetCmd(recCmd);
                    }
                    break;
                case enExeStatus.DEFAULTASK:
                case enExeStatus.RSTASK:
                case enExeStatus.MANUALSENDASK:       
                    AskSendSetCmd(recCmd);
                    // These three acknowledgements share one handler. After a restore-defaults
                    // reply, the code waits 2 seconds and then starts the full configuration read
                    // chain from DHCP, unencrypted.
                    if (exeStatus == enExeStatus.DEFAULTASK)
                    {
                        Thread.Sleep(2000);
                        SendGetCmd(_currSelectMac, _radioIP, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK, false);
                    }
                    if (eState == EState.SetDefaulting)
                    {
                        ShowState2Windows(EState.SetDefaultEnd);
                    }
                    else if (eState == EState.SoftReseting)
                    {
                        ShowState2Windows(EState.SoftResetEnd);
                    }
                    break;
                case enExeStatus.ReadVersion:
                    // The upgrade starts with a version read. The main form is disabled and a new
                    // timeout thread started, which retires any earlier one. If the version
                    // contains BOOT, frames go out at once under UpData2, with the progress range
                    // set to TotalFrameNum. Otherwise AT+PROST is sent under UpData1.
                    SetGetVersionUpgrade(recCmd);
                    MainFormEnable(false);
                    StartUpgradeTimeOutThread();
                    if (recCmd.Contains("BOOT"))
                    {
                        upgradeBin.ReSendNum = 0;
                        SendGetCmdUpgrade(_currSelectMac, _radioIP, upgradeBin.GetUpgradeCmd(), enExeStatus.UpData2, aesEN);
                        SetProgress(upgradeBin.TotalFrameNum);
                        ShowProgress(upgradeBin.TotalFrameNum - upgradeBin.FrameNum);
                    }
                    else
                    {
                        SendGetCmd(_currSelectMac, _radioIP, "AT+PROST\r\n", enExeStatus.UpData1, aesEN);
                    }

                    break;
                    
                case enExeStatus.UpData1:
                    // After an OK, the code waits 4 seconds, resets the deadline and reads the
                    // version again under ReadVersion. The next reply re-enters the branch above,
                    // and if it now contains BOOT, frame sending starts, along with a fresh
                    // timeout thread.
                    if (recCmd.Contains("OK"))
                    {
                        Thread.Sleep(4000);
                        ReSetTimeoutValue();
                        SendGetCmd(_currSelectMac, _radioIP, "AT+VER=?\r\n", enExeStatus.ReadVersion, aesEN);
                    }
                    break;
                case enExeStatus.UpData2:
                    if (recCmd.Contains("OK"))
                    {
                        // Each OK moves on to the next frame, with the resend count cleared and
                        // the deadline renewed. Progress shows TotalFrameNum minus FrameNum.
                        if (!upgradeBin.EndFlag)
                        {
                            upgradeBin.ReSendNum = 0;
                            ReSetTimeoutValue();
                            // 发送下一个升级命令
                            SendGetCmdUpgrade(_currSelectMac, _radioIP, upgradeBin.GetUpgradeCmd(), enExeStatus.UpData2, aesEN);
                            // 显示进度条
                            ShowProgress(upgradeBin.TotalFrameNum - upgradeBin.FrameNum);
                        }
                        else
                        {
                            // After the final frame, the deadline is set 4 seconds ahead before
                            // the 2-second sleep, leaving about 2 seconds for the version reply.
                            // If it does not come, the timeout thread's ReadVersion2 retries take
                            // over.
                            ReSetTimeoutValue(4);
                            // 过一下次查询版本
                            Thread.Sleep(2000);
                            SendGetCmd(_currSelectMac, _radioIP, "AT+VER=?\r\n", enExeStatus.ReadVersion2, aesEN);
                        }
                    }
                    break;
                case enExeStatus.ReadVersion2:
                    // The version reply after the upgrade ends it: the end flag stops the timeout
                    // thread, the new version is stored, progress is cleared and the main form is
                    // re-enabled.
                    SetUpgradeEndFlag(true);
                    ShowState2Windows(EState.UpgradeEnd);
                    SetGetVersionUpgrade(recCmd);
                    ClearProgress(0);
                    MainFormEnable(true);
                    upgradeTimeOut.UpgradeEnd = true;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 发送升级数据
        /// </summary>
        public static void SendUpdateData()
        {
            // The timeout thread's resend path uses this method. It renews the deadline first,
            // then sends the frame returned by GetUpgradeCmd, then updates the progress display.
            ReSetTimeoutValue();
            SendGetCmdUpgrade(_currSelectMac, _radioIP, upgradeBin.GetUpgradeCmd(), enExeStatus.UpData2, aesEN);
            ShowProgress(upgradeBin.TotalFrameNum - upgradeBin.FrameNum);
        }
        /// <summary>
        /// AT指令
        /// </summary>
        public static void RadioAT()          
        {
            // Both flags are cleared so that an answer from an earlier search cannot stop this one
            // early.
            recvFlag = false;
            SelectCardInfo = null;
            // Cards are tried in CReadNetCard._nciList order. Each SendRadio rebinds the socket to
            // that card, and the 200 ms pause gives the receive thread time to set recvFlag.
            // Example with three cards where only the second answers: the first gets no reply in
            // 200 ms, the second does, and the third is never tried.
            foreach (var item in CReadNetCard._nciList)
            {
                if (SelectCardInfo != null)
                {
                    break;
                }

                SendRadio(item);
                Thread.Sleep(200);
                if (recvFlag)
                {
                    break;
                }     
               
            }
        }
        /// <summary>
        /// 数据发送
        /// </summary>
        /// <param name="data"></param>
        /// <param name="ipe"></param>
        public static void SendData(byte[] data, IPEndPoint ipe)
        {
            // Data longer than 1200 bytes is refused with a message box, and nothing is sent.
            if (data.Length > 1200)
            {
                ShowMessage2MessageBox?.Invoke("数据长度大于1200字节，不允许发送，请修改参数！");
                return;
            }      
            
            //根据长度，确定分成几个UDP发送
            int num = data.Length / 1200 + (data.Length % 1200 > 0 ? 1 : 0);
            int rNum = data.Length % 1200;
            int sendLen=0;
            byte[] sendBuf = null;
            for (int i = 0; i < num; i++)
            {
                if (data.Length - 1200 * i < 1200)
                {
                    sendLen = rNum;
                }
                else
                    sendLen = 1200;
                sendBuf = new byte[sendLen];
                Array.Copy(data, 1200 * i, sendBuf, 0, sendLen);
                udp.Send(sendBuf, sendBuf.Length, ipe);
            }
        }
        /// <summary>
        /// 发送AT指令
        /// </summary>
        /// <param name="cardInfo"></param>
        public static void SendRadio(NetCardInfo cardInfo)
        {
            // Discovery goes to _radioIP port 5000, a broadcast address unless something else has
            // changed it. Setting exeStatus to RADIO routes every answer into the discovery branch
            // of the receive thread.
            IPEndPoint ipep = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            exeStatus = enExeStatus.RADIO;
            // The destination field holds an all-zero MAC, and GetNetworkCardMac fills the sender
            // field while also making this card NetCardTemp.
            string sendRadio = @"<00:00:00:00:00:00>,<" + GetNetworkCardMac(cardInfo) + @">,AT" + "\r\n";
            try
            {
                // The new socket is bound to the card's first IPv4 address with a system-chosen
                // port, so the query is sent from that card and answers arrive on the same socket.
                IPEndPoint localpoint = new IPEndPoint(IPAddress.Parse(cardInfo.IPv4List[0]), 0);

                // The old socket is closed and replaced before the receive thread is restarted, so
                // the new thread reads from the new socket.
                if (udp != null)
                    udp.Close();
                udp = new UdpClient(localpoint);
                // 开启搜索设备指令
                StopRecThread();
                CreateRecThread();
            }
            catch
            {
                // If the card has no IPv4 address or binding fails, nothing is sent for this card.
                return;
            }
            


            // The same discovery frame goes out twice: first as plain bytes, then after
            // ENCRYPT_SLEEP (40 ms) AES-encrypted behind the prefix. The receive thread accepts
            // answers in either form.
            byte[] radioBuf = MyConvert.StringToByteArray(sendRadio);
            SendData(radioBuf, ipep);
            Thread.Sleep(ENCRYPT_SLEEP);
            byte[] sendBytes = GetSendBytes("BradaTra", sendRadio);
            SendData(sendBytes, ipep);
        }   
        /// <summary>
        /// 得到加密字符串
        /// </summary>
        /// <param name="prefixStr"></param>
        /// <param name="sendCmd"></param>
        /// <returns></returns>
        static private byte[] GetSendBytes(string prefixStr, string sendCmd)
        {
            // The result is the prefix bytes followed directly by the AES ciphertext of the whole
            // command, with no length field between them.
            byte[] buffPrefix = MyConvert.StringToByteArray(prefixStr);
            byte[] buffCrypty = AESHelper.AESEncrypt2(sendCmd, aesKey);
            byte[] buff = new byte[buffPrefix.Length + buffCrypty.Length];
            Array.Copy(buffPrefix, buff, buffPrefix.Length);
            Array.Copy(buffCrypty, 0, buff, buffPrefix.Length, buffCrypty.Length);
            return buff;
        }
        /// <summary>
        /// 得到加密字符串
        /// </summary>
        /// <param name="prefixStr"></param>
        /// <param name="sendCmd"></param>
        /// <returns></returns>
        static private byte[] GetSendBytes(string prefixStr, byte[] sendCmd)
        {
            // This is the byte-array form used by SendGetCmdUpgrade, where the frame carries
            // binary upgrade data that is encrypted as is.
            byte[] buffPrefix = MyConvert.StringToByteArray(prefixStr);
            byte[] buffCrypty = AESHelper.AESEncrypt2(sendCmd, aesKey);
            byte[] buff = new byte[buffPrefix.Length + buffCrypty.Length];
            Array.Copy(buffPrefix, buff, buffPrefix.Length);
            Array.Copy(buffCrypty, 0, buff, buffPrefix.Length, buffCrypty.Length);
            return buff;
        }

        /// <summary>
        /// 读取时间开关列表
        /// </summary>
        public static void ReadTimeSw(string atCmd = null)
        {
            // This only runs the GetTimeInfo hook, which must be assigned.
            GetTimeInfo();
        }
        /// <summary>
        /// 读取触发场景
        /// </summary>
        public static void ReadTriggerInfo()
        {
            // This invokes the scene-clearing hook without the null check that
            // ClearControlsDisplay applies, so the hook must be assigned.
            ClearSceneControllerDisplayCallBack();
        }
        /// <summary>
        /// 更新设备版本信息
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="deviceVer"></param>
        public static void UpdateDeviceVerInfo(string mac, string deviceVer)
        {
            // Replies from MACs that AskRadioAT has not recorded are ignored.
            if (!_dicCDviceInfo.ContainsKey(mac))
                return;
            _dicCDviceInfo[mac].Ver = deviceVer;
        }
        /// <summary>
        /// 更新设备名称信息
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="deviceName"></param>
        public static void UpdateDeviceNameInfo(string mac, string deviceName)
        {
            if (!_dicCDviceInfo.ContainsKey(mac))
                return;
            // The device's list row is redrawn once its name is stored.
            _dicCDviceInfo[mac].DeviceName = deviceName;
            ShowdgvDeviceList?.Invoke(mac);
        }
        /// <summary>
        /// 更新通道使能和触发状态信息
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="linkStat"></param>
        public static void UpdateDeviceLinkStatInfo(string mac, string linkStat)
        {
            if (!_dicCDviceInfo.ContainsKey(mac))
                return;
            // The LINKSTAT text is stored as received and the row redrawn.
            _dicCDviceInfo[mac].linkStat = linkStat;
            ShowdgvDeviceList?.Invoke(mac);
        }
        /// <summary>
        /// 更新输入输出数
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="outputNum"></param>
        /// <param name="inputNum"></param> 
        public static void UpdateInputOutput(string mac, int outputNum, int inputNum)
        {
            // The two counts come from the INTERFACE reply parsed in the receive thread, outputs
            // first.
            if (!_dicCDviceInfo.ContainsKey(mac))
                return;
            _dicCDviceInfo[mac].OutputChNum = outputNum;
            _dicCDviceInfo[mac].InputChNum = inputNum;
        }
        /// <summary>
        /// 网络搜索应答
        /// </summary>
        /// <param name="recCmd"></param>
        /// <param name="mac"></param>
        /// <param name="ip"></param>
        /// <param name="encryptyEN"></param>
        public static void AskRadioAT(string recCmd, string mac, string ip, bool encryptyEN = false)
        {
            // OK应答
            if (recCmd.Contains("OK\r\n"))
            {
                // A device is added only on its first OK. Later OKs from the same MAC keep the
                // existing record, including its EncryptyEN. Version and name start as a single
                // space and linkStat as null until the discovery chain fills them.
                if (!_dicCDviceInfo.ContainsKey(mac))
                {
                    // 添加设备
                    CDeviceInfo cDeviceInfo = new CDeviceInfo();

                    cDeviceInfo.EncryptyEN = encryptyEN;
                    cDeviceInfo.MAC = mac;
                    cDeviceInfo.IP = ip;
                    cDeviceInfo.Ver = " ";
                    cDeviceInfo.DeviceName = " ";
                    cDeviceInfo.linkStat = null;
                    if (!_dicCDviceInfo.ContainsKey(mac))
                        _dicCDviceInfo.Add(mac, cDeviceInfo);
                }
            }
        }
        /// <summary>
        /// 取得设备名称
        /// </summary>
        public static void GetDeviceName(string mac, string ip, bool aesen = false)
        {
            // Unlike SendGetCmd, this leaves exeStatus unchanged, so the answer is interpreted
            // under whatever state is current.
            IPEndPoint ipep = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string atstr = @"<" + mac + @">,<" + GetLocalMAC(csni) + @">,AT+NAME=?" + "\r\n";
            byte[] pData = MyConvert.StringToByteArray(atstr);

            if (!aesen)
            {
                SendData(pData, ipep);
            }
            else
            {
                byte[] sendBytes = GetSendBytes("BradaTra", atstr);
                SendData(sendBytes, ipep);
            }

        }
        /// <summary>
        /// 得到设备信息
        /// </summary>
        /// <param name="recCmd"></param>
        /// <returns></returns>
        public static void AskGetDeviceName(string recCmd, string mac, bool aesen = false)
        {
            // In discovery the MAC must already be in _dicCDviceInfo, because the indexer throws
            // for an unknown key. Outside discovery, only "+NAME:" replies are used.
            if (exeStatus == enExeStatus.RADIO)
            {
                _dicCDviceInfo[mac].DeviceName = GetStringVal(recCmd);
                SendGetCmd(mac, _radioIP,  "AT+LINKSTAT=?\r\n", enExeStatus.RADIO, aesen);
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
        /// 取得设备信息
        /// </summary>
        /// <param name="recCmd"></param>
        /// <param name="mac"></param>
        public static void AskGetLinkStat(string recCmd, string mac, bool aesen = false)
        {
            // The MAC must already be in _dicCDviceInfo, and ShowdgvDeviceList is invoked without
            // a null check.
            _dicCDviceInfo[mac].linkStat = GetStringVal(recCmd);
            ShowdgvDeviceList(mac);
        }

        /// <summary>
        /// 手动发送指令
        /// </summary>
        /// <param name="atCmd"></param>
        public static void ManualSendAtCmd(string atCmd)
        {
            // The reply is handled by the MANUALSENDASK case, which only acknowledges and displays
            // it.
            SendGetCmd(_currSelectMac, _radioIP, atCmd, enExeStatus.MANUALSENDASK, aesEN);            
        }
        /// <summary>
        /// 发送询问信息
        /// </summary>
        /// <param name="stat"></param>
        public static void SendGetCmd(string mac, string ip, string atCmd, 
                                        enExeStatus stat, bool aesen = false)
        {          
            // exeStatus is set before the datagram leaves, because the receive thread can dispatch
            // the reply as soon as it arrives and must find the new state. Discovery queries
            // (RADIO) are not echoed to DisplayMsg.
            IPEndPoint ipep = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string atstr = @"<" + mac + @">,<" + GetLocalMAC(csni) + @">," + atCmd;
            byte[] radioBuf = MyConvert.StringToByteArray(atstr);            
            exeStatus = stat;
            if(stat != enExeStatus.RADIO && DisplayMsg != null)
                DisplayMsg(atCmd);
            if (!aesen)
            {
                SendData(radioBuf, ipep);
            }
            else
            {
                byte[] sendBytes = GetSendBytes("BradaTra", atstr);
                SendData(sendBytes, ipep);
            }
        }
        /// <summary>
        /// 发板升级专用的发送指令发送函数
        /// </summary>
        /// <param name="mac"></param>
        /// <param name="ip"></param>
        /// <param name="aesen"></param>
        public static void SendGetCmdUpgrade(string mac, string ip, byte[] atCmd,
                                        enExeStatus stat, bool aesen = false)
        {
            // The text header is turned into bytes and the binary upgrade frame appended
            // unchanged, so the payload never passes through a string conversion.
            IPEndPoint ipep = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string atstr = @"<" + mac + @">,<" + GetLocalMAC(csni) + @">,";
            byte[] atstrbuf = MyConvert.StringToByteArray(atstr);
            exeStatus = stat;
            byte[] radioBuf = new byte[atstrbuf.Length + atCmd.Length];

            Array.Copy(atstrbuf, radioBuf, atstrbuf.Length);
            Array.Copy(atCmd, 0, radioBuf, atstrbuf.Length, atCmd.Length);

            if (!aesen)
            {
                SendData(radioBuf, ipep);
            }
            else
            {
                byte[] sendBytes = GetSendBytes("BradaTra", radioBuf);
                SendData(sendBytes, ipep);
            }
        }

        /// <summary>
        /// 询问应答
        /// </summary>
        /// <param name="recCmd"></param>
        /// <param name="JudgeStr"></param>
        /// <param name="showDisplay"></param>
        /// <returns></returns>
        public static void  AskGetCmd(string recCmd, string JudgeStr, SetGetDelegate showDisplay)
        {
            // Everything after the first comma is shown, indented six spaces. For
            // "<a>,<b>,+IP:x\r\n" that is "<b>,+IP:x\r\n".
            if (DisplayMsg != null)
                DisplayMsg("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));

            // JudgeStr is a plain substring test, and only a matching reply reaches the hook, as a
            // non-null value to store.
            if (recCmd.Contains(JudgeStr))
            {
                string tempStr = GetStringVal(recCmd);

                if (showDisplay != null)
                    showDisplay(tempStr);
            }
        }
        /// <summary>
        /// 得到发送指令的结果状态为止
        /// </summary>
        /// <param name="recCmd"></param>
        public static void CheckResult(string recCmd)
        {
            // The state is remembered before the error check, because SetErrState changes eState
            // only for write states. Example: CfgWriteing with ERROR becomes CfgWriteErr and no
            // end is shown. CfgReading with ERROR has no error mapping, so it stays unchanged and
            // SetEndState shows CfgReadEnd.
            EState state = eState;
            if (recCmd.Contains("ERROR"))
                SetErrState();
            if (eState == state)   // 无错误应答，或读取等没有写错误状态的操作：照旧结束
                SetEndState();
        }
        /// <summary>
        /// 发送设置指令
        /// </summary>
        /// <param name="stat"></param>
        /// <param name="atCmd"></param>
        /// <param name="getParam"></param>
        public static void SendSetCmd(string mac, string ip, enExeStatus stat,
                                        string atCmd, SetGetDelegate getParam, bool aesen)
        {
            // exeStatus is set before the frame is built, and the value comes from getParam(null),
            // the hook's current setting.
            exeStatus = stat;
            IPEndPoint ipep = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string atstr = @"<" + mac + @">,<" + GetLocalMAC(csni) +
                @">,AT+" + atCmd + "=" + getParam(null) + "\r\n";
            byte[] radioBuf = MyConvert.StringToByteArray(atstr);
            // IndexOf('T') - 1 finds the "A" of "AT" when the MAC texts contain no 'T'. Example:
            // "<m>,<n>,AT+NAME=x\r\n" shows "AT+NAME=x\r\n". DisplayMsg is called without a null
            // check.
            DisplayMsg(atstr.Substring(atstr.IndexOf('T') - 1, atstr.Length - (atstr.IndexOf('T') - 1)));
            if (!aesen)
            {
                SendData(radioBuf, ipep);
            }
            else
            {
                byte[] sendBytes = GetSendBytes("BradaTra", atstr);
                SendData(sendBytes, ipep);
            }
        }
        /// <summary>
        /// 发送设置值指令
        /// </summary>
        /// <param name="stat"></param>
        /// <param name="atCmd"></param>
        /// <param name="getParam"></param>
        /// <param name="action"></param>
        public static void SendSetCmd(string mac, string ip, enExeStatus stat, string atCmd, 
                                        SetGetDelegate getParam, string action = null)
        {
            // This overload passes action to the hook so it can produce a value for a specific
            // operation. It chooses encryption from the aesEN field, not from an argument.
            exeStatus = stat;
            IPEndPoint ipep = new IPEndPoint(IPAddress.Parse(_radioIP), 5000);
            string atstr = @"<" + mac + @">,<" + GetLocalMAC(csni) +
                @">,AT+" + atCmd + "=" + getParam(action) + "\r\n";
            byte[] radioBuf = MyConvert.StringToByteArray(atstr);

            DisplayMsg(atstr.Substring(atstr.IndexOf('T') - 1, atstr.Length - (atstr.IndexOf('T') - 1)));
           
            if (!aesEN)
            {
                SendData(radioBuf, ipep);
            }
            else
            {
                byte[] sendBytes = GetSendBytes("BradaTra", atstr);
                SendData(sendBytes, ipep);
            }
        }
        /// <summary>
        /// 应答发送设置指令
        /// </summary>
        /// <param name="recCmd"></param>
        public static void AskSendSetCmd(string recCmd)
        {
            // Every acknowledgement refills the write countdown before it is displayed. DisplayMsg
            // must be assigned.
            ResetWriteTimeOutCount();
            DisplayMsg("      " + recCmd.Substring(recCmd.IndexOf(',') + 1, recCmd.Length - (recCmd.IndexOf(',') + 1)));
        }
        /// <summary>
        /// 设置写状态错误
        /// </summary>
        public static void  SetErrState()
        {
            // Only the write-type states have error counterparts here: configuration write, and
            // add, delete and modify for time, sequence and loop. For any other eState nothing
            // changes, which CheckResult relies on.
            switch (eState)
            {
                case EState.CfgWriteing:
                    ShowState2Windows(EState.CfgWriteErr);
                    break;

                case EState.TimeAdding:
                    ShowState2Windows(EState.TimeAddErr);
                    break;

                case EState.TimeDeling:
                    ShowState2Windows(EState.TimeDelErr);
                    break;

                case EState.TimeModifying:
                    ShowState2Windows(EState.TimeModifyErr);
                    break;

                case EState.SequenceAdding:
                    ShowState2Windows(EState.SequenceAddErr);
                    break;

                case EState.SequenceDeling:
                    ShowState2Windows(EState.SequenceDelErr);
                    break;

                case EState.SequenceModifying:
                    ShowState2Windows(EState.SequenceModifyErr);
                    break;

                case EState.LoopAdding:
                    ShowState2Windows(EState.LoopAddErr);
                    break;

                case EState.LoopDeling:
                    ShowState2Windows(EState.LoopDelErr);
                    break;

                case EState.LoopModifying:
                    ShowState2Windows(EState.LoopModifyErr);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 设置写结束状态
        /// </summary>
        public static void SetEndState()
        {
            // Reading and writing states map to their end states, and every other state is left as
            // it is.
            switch (eState)
            {
                case EState.CfgReading:
                    ShowState2Windows(EState.CfgReadEnd);
                    break;

                case EState.CfgWriteing:
                    ShowState2Windows(EState.CfgWriteEnd);
                    break;

                case EState.TimeReading:
                    ShowState2Windows(EState.TimeReadEnd);
                    break;

                case EState.TimeAdding:
                    ShowState2Windows(EState.TimeAddEnd);
                    break;

                case EState.TimeDeling:
                    ShowState2Windows(EState.TimeDelEnd);
                    break;

                case EState.TimeModifying:
                    ShowState2Windows(EState.TimeModifyEnd);
                    break;

                case EState.SequenceReading:
                    ShowState2Windows(EState.SequenceReadEnd);
                    break;

                case EState.SequenceAdding:
                    ShowState2Windows(EState.SequenceAddEnd);
                    break;

                case EState.SequenceDeling:
                    ShowState2Windows(EState.SequenceDelEnd);
                    break;

                case EState.SequenceModifying:
                    ShowState2Windows(EState.SequenceModifyEnd);
                    break;

                case EState.LoopReading:
                    ShowState2Windows(EState.LoopReadEnd);
                    break;

                case EState.LoopAdding:
                    ShowState2Windows(EState.LoopAddEnd);
                    break;

                case EState.LoopDeling:
                    ShowState2Windows(EState.LoopDelEnd);
                    break;

                case EState.LoopModifying:
                    ShowState2Windows(EState.LoopModifyEnd);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 显示不同状态到窗口上
        /// </summary>
        public static void  ShowState2Windows(EState state)
        {
            // eState is assigned before the message is shown, so the new state holds even for
            // states without a case. CfgWriteEnd is the only case that moves eState on again, to
            // Free, after its message. ShowState must be assigned.
            eState = state;
            switch (eState)
            {
                case EState.Free: //"空闲";
                    break;

                case EState.Finding: //"正在查找设备...";
                    ShowState("正在搜索设备...");
                    break;

                case EState.FindEnd: //"设备查找完成，请从设备列表选择设备！";
                    ShowState("设备搜索完成，请从设备列表中选择设备！");
                    break;

                case EState.SoftReseting: //"软件复位...";
                    ShowState("软件复位...");
                    break;

                case EState.SoftResetEnd: // "软件复位成功！";
                    ShowState("软件复位成功！");
                    break;

                case EState.SetDefaulting: // "恢复默认参数";
                    ShowState("恢复默认参数...");
                    break;

                case EState.SetDefaultEnd: // "恢复默认参数成功！";
                    ShowState("恢复默认参数成功！");
                    break;


                case EState.CfgReading: //"  读取配置参数...";
                    ShowState("正在读取配置参数...");
                    break;

                case EState.CfgReadEnd: //"读取配置参数完成！";
                    ShowState("读取配置参数完成！");
                    break;

                case EState.CfgWriteing: //"写入配置参数...";
                    ShowState("正在写入配置参数...");
                    break;

                case EState.CfgWriteErr: //"写入配置错误！";
                    ShowState("写入参数异常，请使用2.0.5版本的配置软件再试！");
                    break;

                case EState.CfgWriteEnd: //"写入配置完成！";
                    ShowState("配置参数写入完成！");
                    eState = EState.Free;
                    break;

                case EState.TimeAdding: //"添加定时参数...";
                    ShowState("正在添加定时参数...");
                    break;

                case EState.TimeAddErr:
                    ShowState("添加定时错误，请检查参数！");
                    break;

                case EState.TimeAddEnd: //"添加定时参数完成！";
                    ShowState("添加定时参数完成！");
                    break;

                case EState.TimeDeling: //"删除定时参数...";
                    ShowState("正在删除定时参数...");
                    break;

                case EState.TimeDelErr: //"删除定时参数出错！";
                    ShowState("删除定时参数错误，请重新操作！");
                    break;

                case EState.TimeDelEnd: //"删除定时参数完成！";
                    ShowState("删除定时参数完成！");
                    break;

                case EState.TimeReading: //"读取定时参数...";
                    ShowState("正在读取定时参数...");
                    break;

                case EState.TimeReadErr: //"读取定时参数错误！";
                    ShowState("读取定时参数错误！");
                    break;

                case EState.TimeReadEnd: //"读取定时参数完成！";
                    ShowState("读取定时参数完成！");
                    break;

                case EState.TimeModifying: //"修改定时参数...";
                    ShowState("正在修改定时参数...");
                    break;

                case EState.TimeModifyErr: //"修改定时参数异常！";
                    ShowState("修改定时参数异常！");
                    break;

                case EState.TimeModifyEnd: //"修改定时参数完成！";
                    ShowState("修改定时参数完成！");
                    break;

                case EState.SequenceAdding: //"添加顺序控制参数...";
                    ShowState("正在添加顺序控制参数...");
                    break;

                case EState.SequenceAddErr: //"添加顺序控制参数错误！";
                    ShowState("添加顺序控制参数出错，请检查参数！");
                    break;

                case EState.SequenceAddEnd: //"添加顺序控制参数完成！";
                    ShowState("添加顺序控制参数完成！");
                    break;

                case EState.SequenceDeling: //"删除顺序控制参数...";
                    ShowState("正在删除顺序控制参数...");
                    break;

                case EState.SequenceDelErr: //"删除顺序控制参数错误";
                    ShowState("删除顺序控制参数出错，请重新操作！");
                    break;

                case EState.SequenceDelEnd: //"删除顺序控制参数完成！";
                    ShowState("删除顺序控制参数完成！");
                    break;

                case EState.SequenceReading: //"读取顺序控制参数...";
                    ShowState("正在读取顺序控制参数...");
                    break;

                case EState.SequenceReadErr: //"读取顺序控制参数错误！";
                    ShowState("读取顺序控制参数错误，此固件可能不存在此功能！");
                    break;

                case EState.SequenceReadEnd: //"读取顺序控制参数完成！";
                    ShowState("读取顺序控制参数完成！");
                    break;

                case EState.SequenceModifying: // = "修改顺序控制参数...";
                    ShowState("正在修改顺序控制参数...");
                    break;

                case EState.SequenceModifyErr: // = "修改顺序控制参数异常！";
                    ShowState("修改顺序控制参数异常！");
                    break;

                case EState.SequenceModifyEnd: // = "修改顺序控制参数完成！";
                    ShowState("修改顺序控制参数完成！");
                    break;

                case EState.SequencePlaying:
                    ShowState("发送执行命令...");
                    break;
                case EState.SequencePlayErr:
                    ShowState("执行失败！");
                    break;

                case EState.SequencePlayEnd:
                    ShowState("执行命令已执行！");
                    break;

                case EState.SequenceStoping:
                    ShowState("发送停止命令...");
                    break;
                case EState.SequenceStopErr:
                    ShowState("停止失败！");
                    break;

                case EState.SequenceStopEnd:
                    ShowState("停止命令已执行！");
                    break;

                case EState.LoopAdding: //"添加循环控制参数...";
                    ShowState("正在添加循环控制参数...");
                    break;

                case EState.LoopAddErr: //"添加循环控制参数错误！";
                    ShowState("添加循环控制参数出错，请检查参数！");
                    break;

                case EState.LoopAddEnd: //"添加循环控制参数完成！";
                    ShowState("添加循环控制参数完成！");
                    break;

                case EState.LoopDeling: //"删除循环控制参数...";
                    ShowState("正在删除循环控制参数...");
                    break;

                case EState.LoopDelErr: //"删除循环控制参数错误";
                    ShowState("删除循环控制参数出错，请重新操作！");
                    break;

                case EState.LoopDelEnd: //"删除循环控制参数完成！";
                    ShowState("删除循环控制参数完成！");
                    break;

                case EState.LoopReading: //"读取循环控制参数...";
                    ShowState("正在读取循环控制参数...");
                    break;

                case EState.LoopReadErr: //"读取循环控制参数错误！";
                    ShowState("读取循环控制参数错误，此固件可能不存在此功能！");
                    break;

                case EState.LoopReadEnd: //"读取循环控制参数完成！";
                    ShowState("读取循环控制参数完成！");

                    break;

                case EState.LoopModifying: //"修改循环控制参数...";
                    ShowState("正在修改循环控制参数...");
                    break;

                case EState.LoopModifyErr: // = "修改循环控制参数异常！";
                    ShowState("修改循环控制参数异常！");
                    break;

                case EState.LoopModifyEnd: // = "修改循环控制参数完成！";
                    ShowState("修改循环控制参数完成！");
                    break;
                case EState.IfswReading: //"正在读取条件控制参数...";
                    ShowState("正在读取条件控制参数...");
                    break;

                case EState.IfswReadErr: //条件控制参数读取错误";
                    ShowState("读取条件控制参数错误，此固件可能不存在此功能！");
                    break;

                case EState.IfswReadEnd: //"读取条件控制参数完成！";
                    ShowState("读取条件控制参数完成！");

                    break;

                case EState.IfswAdding: //"正在添加条件控制参数...";
                    ShowState("正在添加条件控制参数...");
                    break;

                case EState.IfswAddErr: //条件控制参数添加错误";
                    ShowState("添加条件控制参数错误，请重新操作！");
                    break;

                case EState.IfswAddEnd: //"添加条件控制参数完成！";
                    ShowState("添加条件控制参数完成！");
                    break;

                case EState.IfswModifying: //"正在修改条件控制参数...";
                    ShowState("正在修改条件控制参数...");
                    break;

                case EState.IfswModifyErr: //修改条件控制参数异常";
                    ShowState("修改条件控制参数错误，请重新操作！");
                    break;

                case EState.IfswModifyEnd: // = "修改条件控制参数完成！";
                    ShowState("修改条件控制参数完成！");
                    break;

                case EState.IfswDeling: //删除条件控制参数";
                    ShowState("正在删除条件控制参数...");
                    break;

                case EState.IfswDelErr: // "删除条件控制参数错误";
                    ShowState("删除条件控制参数错误，请重新操作！");
                    break;

                case EState.IfswDelEnd: // 删除条件控制参数完成！";
                    ShowState("删除条件控制参数完成！");
                    break;

                case EState.LoopPlaying:
                    ShowState("发送执行命令...");
                    break;
                case EState.LoopPlayErr:
                    ShowState("执行失败！");
                    break;

                case EState.LoopPlayEnd:
                    ShowState("执行命令已执行！");
                    break;

                case EState.LoopStoping:
                    ShowState("发送停止命令...");
                    break;
                case EState.LoopStopErr:
                    ShowState("停止失败！");
                    break;

                case EState.LoopStopEnd:
                    ShowState("停止命令已执行！");
                    break;

                case EState.Upgradeing: //固件升级...";
                    ShowState("固件升级...");
                    break;

                case EState.UpgradeError: //升级异常，请重新升级";
                    ShowState("升级异常，请重新升级！");
                    break;

                case EState.UpgradeEnd: //"固件升级完成！";
                    ShowState("固件升级完成！");
                    break;

                case EState.AdHocReading: //"正在读取组网控制参数！";
                    ShowState("正在读取组网控制参数！");
                    break;

                case EState.AdHocReadEnd: //"读取组网控制参数完成！";
                    ShowState("读取组网控制参数完成！");

                    break;

                case EState.AdHocWriteing: //"正在写入组网控制参数！";
                    ShowState("正在写入组网控制参数！");
                    break;

                case EState.AdHocWriteEnd: //"写入组网控制参数完成！";
                    ShowState("写入组网控制参数完成！");
                    break;
                case EState.LinkAgeReading: //"正在读取联动控制参数！";
                    ShowState("正在读取联动控制参数！");
                    break;

                case EState.LinkAgeReadErr: //"读取联动控制参数错误！";
                    ShowState("读取联动控制参数错误！");
                    break;
                case EState.LinkAgeReadEnd: //"读取联动控制参数完成！";
                    ShowState("读取联动控制参数完成！");

                    break;
                case EState.LinkAgeWriteing: //"正在写入联动控制参数！";
                    ShowState("正在写入联动控制参数！");
                    break;
                case EState.LinkAgeWriteErr: //"写入联动控制参数错误！";
                    ShowState("写入联动控制参数错误！");
                    break;

                case EState.LinkAgeWriteEnd: //"写入联动控制参数完成！";
                    ShowState("写入联动控制参数完成！");
                    break;
            }
        }

        public static Dictionary<string, DisplayDevice> displayDevices = new Dictionary<string, DisplayDevice>();
        public static int currPageIndex = 0;
        public static bool radioFlag = true;
        /// <summary>
        /// This bounds the channel-parameter read. The GETOUTCHNUMASK reply overwrites it.
        /// </summary>
        public static int OutPutChNum = 2;
        public static int InputChNum = 2;
        public static List<TriggerData> triggerDatas = new List<TriggerData>();
        public static Upgrade upgradeBin = null;
        /// <summary>
        /// This is the pause in milliseconds between configuration write steps, applied after each
        /// acknowledgement and before the next setting is sent.
        /// </summary>
        public static int dlyTimems = 30;
        public static int readDkyTimems = 100;
        /// <summary>
        /// The socket starts bound to a system-chosen port. SendRadio replaces it with one bound to
        /// a card address, and the receive thread reads this field again on every Receive call.
        /// </summary>
        public static UdpClient udp = new UdpClient(0);
        public static string _currSelectMac = "";
        public static string _currSelectIP = "";
        public static int TimeUnit = 0;
        /// <summary>
        /// Every send in this class goes to this address on port 5000, whatever ip argument a
        /// method receives.
        /// </summary>
        public static string _radioIP = "255.255.255.255";
        public static Thread _clientRecThread = null;
        public static CSimpleNetInfo csni = new CSimpleNetInfo();
        /// <summary>
        /// This is the dispatch key for incoming replies. SendGetCmd, SendGetCmdUpgrade, both
        /// SendSetCmd overloads and SendRadio overwrite it.
        /// </summary>
        public static enExeStatus exeStatus = enExeStatus.FREE;
        public static enSoftSystemType softSystemType = enSoftSystemType.UpgradeFirmware433Soft;
        /// <summary>
        /// This map is keyed by the 17-character MAC taken from each frame header and filled by
        /// AskRadioAT.
        /// </summary>
        public static Dictionary<string, CDeviceInfo> _dicCDviceInfo = new Dictionary<string, CDeviceInfo>();
        public static List<CDeviceInfo> listDevice = new List<CDeviceInfo>();
        /// <summary>
        /// This decides whether the read and write chains go past DPORT into the extended settings.
        /// </summary>
        public static bool extFlag = true;
        public static bool queryOneFlag = false;
        public static CKPParam cKPParamGet = new CKPParam();
        public static CKPParam cKPParamSet = new CKPParam();
        /// <summary>
        /// Selects how GETTIMESWASK replies continue: 1 reads up to channel 16, 3 reads channels 1
        /// to 16 and then the second form, and any other value stops.
        /// </summary>
        public static int readAllTimeSwFlag = 0;
        public static int timeSwCh = 0;
        public static int respChParamReadIndex = 0;
        public static int respChParamWriteIndex = 0;
        public static CallBackDelegate GetTimeInfo = null;
        public static CallBackDelegate GetSCSWData = null;
        public static CallBackDelegate GetDLYSWData = null;
        public static CallBackDelegate GetIFSWData = null;
        public static int LinkAgeReadIndex = 0;
        public static CallBackDelegate GetLinkAgeState = null;
        public static int LinkAgeWriteIndex = 0;
        public static CallBackDelegate SetLinkAgeState = null;
        public static Showdgv ShowdgvDeviceList = null;
        public static Showdgv DisplayMsg = null;
        public static Showdgv ShowMessage2MessageBox = null;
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
        public static SetGetDelegate SetGetGangCon = null;
        public static SetGetDelegate SetGetKpUpload = null;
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
        public static SetGetDelegate SetGetModBus = null;
        public static SetGetDelegate SetGetNtpEn = null;
        public static SetGetDelegate SetGetNtpStat = null;
        public static SetGetDelegate SetGetUnitTime = null;
        public static SetGetDelegate SetGetAesKey = null;
        public static SetGetDelegate SetGetAesEN = null;
        public static SetGetDelegate SetGetWG = null;
        public static SetGetDelegate SetGetVersionUpgrade = null;
        public static SetGetDelegate SetGetTrigger = null;
        public static SetGetDelegate SetGetTimeSw = null;
        public static SetGetDelegate SetGetTimeSw2 = null;
        public static SetGetDelegate SetGetDLYSW = null;
        public static SetGetDelegate SetGetSCSW = null;
        public static SetGetDelegate SetGetNwWid = null;
        public static SetGetDelegate SetGetHostMod = null;
        public static SetGetDelegate SetGetSlaveMod = null;
        public static SetGetDelegate SetGetRespChParam = null;
        public static SetGetDelegate SetGetLinkAge = null;
        public static SetGetDelegate SetGetIfsw = null;
        public static QueryDelegate QueryTimeSw = null;
        public static QueryDelegate QueryTimeSw2 = null;
        public static QueryDelegate GetAdHocParam = null;
        public static QueryDelegate SetAdHocParam = null;
        public static QueryDelegate ClearTimerGroupId = null;
        public static QueryDelegate ClearSequenceGroupId = null;
        public static QueryDelegate ClearLoopGroupId = null;
        public static QueryDelegate RecordRelayBody = null;
        public static ControlDelegate mainControlsEnable = null;
        public static ControlDelegate controlsEnable = null;
        public static ControlDelegate ResetControls = null;
        public static ControlDelegate MainFormEnable = null;
        public static ControlDelegate EnableRespControl = null;
        public static UpdateDelegate UpdateEncryptyEn2dgv = null;
        public static UpdateDelegate ShowState = null;
        public static IntDelegate SetProgress = null;
        public static IntDelegate ShowProgress = null;
        public static IntDelegate ClearProgress = null;
        /// <summary>
        /// This holds the upgrade deadline, its interval and the end flag shared by the upgrade
        /// replies and the timeout threads.
        /// </summary>
        public static UpgradeTimeOut upgradeTimeOut = new UpgradeTimeOut();
        /// <summary>
        /// This is the generation counter. Only the timeout thread whose number matches the current
        /// value keeps polling.
        /// </summary>
        private static int upgradeTimeOutThreadNo = 0;
        /// <summary>
        /// The same key decrypts every incoming datagram and encrypts every outgoing one.
        /// </summary>
        public static string aesKey = "";
        /// <summary>
        /// Selects encrypted sending for SendSetCmd's second overload and for the commands that
        /// pass it on. The AESKEY write step updates it.
        /// </summary>
        public static bool aesEN = false;
        /// <summary>
        /// This is the gap in milliseconds between the plain and the encrypted copy of a discovery
        /// frame.
        /// </summary>
        private static readonly int ENCRYPT_SLEEP = 40;
        public static string AesDefalutKey = "0000000000000000";
        public static NetCardInfo SelectCardInfo = null;
        /// <summary>
        /// GetNetworkCardMac sets this on every discovery attempt, and GetLocalMAC reads it for
        /// every frame header.
        /// </summary>
        public static NetCardInfo NetCardTemp = null;
        /// <summary>
        /// Holds the operation shown to the user. ShowState2Windows writes it, and CheckResult,
        /// SetErrState and SetEndState read it.
        /// </summary>
        public static EState eState = EState.Free;
        /// <summary>
        /// This is the countdown in 20 ms ticks. It is refilled to 15 by every write
        /// acknowledgement, and an error is raised when it reaches 0.
        /// </summary>
        public static int WriteTimeOutCount = 15;
        public static bool WriteEnd = false;
        public static DateTime CurrRecvTime = DateTime.Now;
        /// <summary>
        /// The receive thread sets this for any text containing a newline, and RadioAT clears and
        /// polls it.
        /// </summary>
        public static bool recvFlag = false;
        private static UdpRecData udpRecData = new UdpRecData();
        public static string currNetcardIp = "";

        public delegate void CallBackDelegate();
        /// <summary>
        /// The single bool defaults to false when a caller omits it.
        /// </summary>
        public delegate void ControlDelegate(bool flag = false);
        public delegate void IntDelegate(int val);
        public delegate void QueryDelegate();
        /// <summary>
        /// A non-null argument stores a value read from the device. Calling with null, or with an
        /// action string, returns the text that is compared or written.
        /// </summary>
        public delegate string SetGetDelegate(string val = null);
        public delegate void Showdgv(string mac);
        public delegate void UpdateDelegate(string str);
    }
}
