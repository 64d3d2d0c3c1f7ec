/*
 * Runs NetworkRelay's search, read, write, upgrade and reply handling against ModuleStandIn.Module
 * instances on loopback addresses, with a test Form object in place of the window. Settings pairs
 * each setting name with a NetworkRelay delegate name for Form.Bind. form.Read collects setting
 * names as they are read, form.Values holds a value per name, and form.Shown queues the texts
 * NetworkRelay displays. NetworkRelay keeps its state in static fields, so the constructor resets
 * them, and tests that change other fields put them back in a finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MyLib2018.BasicClass;
using MyLib2018.BasicEnum;
using ModuleStandIn;
using Xunit;

namespace MyLib2018.Tests
{
    public class NetworkRelayTests
    {
        /// <summary>
        /// Order matters: the first 29 names, DHCP through WGPARAM, are the order a full read
        /// visits, leaving out AESKEY, VERSION and LINKAGE.
        /// </summary>
        const string Settings = "DHCP=SetGetDHCP GATEWAY=SetGetGateWay MASK=SetGetMask IP=SetGetIP DYNPORT=SetGetDynPort PORT=SetGetPort " +
            "MODEL=SetGetModel DNSEN=SetGetDNSEN DIP=SetGetDIPandDomainName DPORT=SetGetDPort LINKSTAT=SetGetLinkStat " +
            "KPUPLOAD=SetGetKpUpload KPKEEP=SetGetKpkeep TCPREG=SetGetTcpreg USRREG=SetGetUsrreg NAME=SetGetName WID=SetGetWID " +
            "HEART=SetGetHeart THEARTDT=SetGetTHearTDT GANGCON=SetGetGangCon OCMOD=SetGetOCMOD UART=SetGetUART UARTMOD=SetGetUARTMod " +
            "TIME=SetGetTime MBEN=SetGetModBus NTPEN=SetGetNtpEn NTPSTA=SetGetNtpStat DLYUNIT=SetGetUnitTime WGPARAM=SetGetWG " +
            "AESKEY=SetGetAesKey VERSION=SetGetVersionUpgrade LINKAGE=SetGetLinkAge";

        readonly Form form = new Form();
        int progressMax, progress;

        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each test and undoes
        /// what earlier tests left in NetworkRelay's statics.
        /// </summary>
        public NetworkRelayTests()
        {
            NetworkRelay.aesKey = NetworkRelay.AesDefalutKey;
            NetworkRelay.aesEN = false;
            // Shortens the upgrade timer so upgrade tests finish quickly; some tests cut it
            // further to 1.
            NetworkRelay.upgradeTimeOut.Interval = 5;
            CReadNetCard._nciList.Clear();
            // Only the loopback card is listed, so searches go out through it and SelectCardInfo
            // ends up as that card.
            CReadNetCard._nciList.Add(Stand.LoopbackCard());
            form.Bind(typeof(NetworkRelay), typeof(NetworkRelay.SetGetDelegate), Settings);
            NetworkRelay.ShowState = form.Show;
            NetworkRelay.DisplayMsg = form.Show;
            NetworkRelay.ShowdgvDeviceList = mac => { };
            NetworkRelay.RecordRelayBody = () => { };
            NetworkRelay.MainFormEnable = flag => { };
            // Callbacks the tests don't check are no-ops, so NetworkRelay can call them without a
            // window.
            NetworkRelay.ClearSequenceGroupId = NetworkRelay.ClearLoopGroupId = NetworkRelay.ClearTimerGroupId = () => { };
            NetworkRelay.GetLinkAgeState = NetworkRelay.SetLinkAgeState = () => form.Show("联动回调");
            // SetProgress receives the number of steps and ShowProgress the current step, which
            // the upgrade tests compare.
            NetworkRelay.SetProgress = n => progressMax = n;
            NetworkRelay.ShowProgress = n => progress = n;
            NetworkRelay.ClearProgress = n => { };
        }

        // 像窗体一样：经回环网卡搜索，选中找到的模块
        static CDeviceInfo Find(Module module, string ip)
        {
            // _radioIP is where the search goes, so each module is found at its own loopback
            // address.
            NetworkRelay._radioIP = ip;
            NetworkRelay.ClearDicCDviceInfo();
            NetworkRelay.RadioAT();
            // An entry can appear before all its fields are filled; a nonzero InputChNum is taken
            // as the sign that it is complete.
            Stand.Until(() => NetworkRelay._dicCDviceInfo.ContainsKey(module.Mac) && NetworkRelay._dicCDviceInfo[module.Mac].InputChNum != 0);
            CDeviceInfo dev = NetworkRelay._dicCDviceInfo[module.Mac];
            NetworkRelay._currSelectMac = dev.MAC;
            // Later commands to this module are encrypted only if the search reported it as
            // encrypted.
            NetworkRelay.aesEN = dev.EncryptyEN;
            return dev;
        }

        static Module Encrypted(string ip)
        {
            // A Module counts as encrypted when its AESKEY value starts with "1", and then answers
            // only encrypted frames. The other MAC keeps it apart from the plain module.
            return Stand.StartModule(ip, m => { m.Values["MAC"] = "48:D2:24:02:76:BC"; m.Values["AESKEY"] = "1,0000000000000000"; });
        }

        [Fact]
        public void Search_FindsAPlainAndAnEncryptedModuleThroughTheLoopbackCard()
        {
            using (Module plain = Stand.StartModule("127.0.0.1"))
            {
                CDeviceInfo dev = Find(plain, "127.0.0.1");
                Assert.Equal(new object[] { "48:D2:24:02:76:BB", "127.0.0.1", "V2.3.1", "702_数字DI模块_433", "1", 2, 4, false },
                    new object[] { dev.MAC, dev.IP, dev.Ver, dev.DeviceName, dev.linkStat, dev.OutputChNum, dev.InputChNum, dev.EncryptyEN });
                // The module was found through the one listed card, so that same object becomes
                // the selected card.
                Assert.Same(CReadNetCard._nciList[0], NetworkRelay.SelectCardInfo);
            }
            using (Module secret = Encrypted("127.0.0.2"))
            {
                CDeviceInfo dev = Find(secret, "127.0.0.2");
                Assert.Equal(new object[] { "48:D2:24:02:76:BC", "127.0.0.2", "V2.3.1", "702_数字DI模块_433", 2, 4, true },
                    new object[] { dev.MAC, dev.IP, dev.Ver, dev.DeviceName, dev.OutputChNum, dev.InputChNum, dev.EncryptyEN });
            }
        }

        void ReadAll(Module module, string ip)
        {
            Find(module, ip);
            NetworkRelay.ShowState2Windows(EState.CfgReading);
            // Reading starts with DHCP, and each answer leads to the next command in the chain
            // until the completion text is shown.
            NetworkRelay.SendGetCmd(module.Mac, ip, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK, NetworkRelay.aesEN);
            Stand.Until(() => form.Shown.Contains("读取配置参数完成！"));
            // 每个值按读取链的顺序只收到一次，到 WGPARAM 为止
            string[] chain = Form.Names(Settings).Take(29).ToArray();
            Assert.Equal(chain, form.Read);
            // Compares the form's value for each listed name with the module's value.
            form.Matches(module, chain);
        }

        [Fact]
        public void Read_WalksTheChainToWgparamWithEveryValue()
        {
            using (Module module = Stand.StartModule("127.0.0.1"))
                ReadAll(module, "127.0.0.1");
        }

        [Fact]
        public void Read_FromAnEncryptedModuleGivesTheValuesWithoutPadding()
        {
            // The module zero-pads encrypted replies to whole 16-byte blocks, so matching values
            // here mean the padding was removed before parsing.
            using (Module module = Encrypted("127.0.0.2"))
                ReadAll(module, "127.0.0.2");
        }

        [Fact]
        public void Write_LeavesTheFormsValuesInTheModuleAndReadsThemBack()
        {
            using (Module module = Stand.StartModule("127.0.0.1"))
            {
                Find(module, "127.0.0.1");
                // Starts from the module's current values, so only the five changed ones differ.
                foreach (var kv in module.Values)
                    form.Values[kv.Key] = kv.Value;
                form.Values["NAME"] = "大厅继电器";
                form.Values["IP"] = "192.168.1.201";
                form.Values["PORT"] = "5001";
                form.Values["TIME"] = "2026-12-10 09:00:00";
                form.Values["DIP"] = "192.168.1.11";
                // Snapshot of what is written; the readback after writing can change form.Values,
                // so the check uses this copy.
                Form written = form.Copy();

                Action write = () =>
                {
                    NetworkRelay.ShowState2Windows(EState.CfgWriteing);
                    // The timeout check starts before the first set command, so a write that
                    // stalls still ends in the error text.
                    NetworkRelay.StartWriteTimeOutCheckThread();
                    // Only DHCP is sent here; each OK answer leads NetworkRelay on to set the next
                    // value from the form.
                    NetworkRelay.SendSetCmd(module.Mac, "127.0.0.1", enExeStatus.SETDHCPASK, "DHCP", NetworkRelay.SetGetDHCP, NetworkRelay.aesEN);
                };
                write();
                Stand.Until(() => form.Shown.Contains("配置参数写入完成！") && form.Read.Contains("WGPARAM"));   // 写完后重新读到 WGPARAM
                // Every value the module holds equals what was written, the five changes included.
                written.Matches(module, module.Values.Keys.ToList());
                Assert.DoesNotContain("写入参数异常，请使用2.0.5版本的配置软件再试！", form.Shown);

                // 不写扩展参数：写到 DPORT 就结束，写超时检测也随之结束
                while (form.Shown.TryDequeue(out _)) { }
                lock (form.Read) form.Read.Clear();
                form.Values["DPORT"] = "6001";
                // extFlag is static, so the finally puts it back for later tests.
                NetworkRelay.extFlag = false;
                try
                {
                    write();
                    Stand.Until(() => form.Shown.Contains("配置参数写入完成！") && form.Read.Contains("DPORT"));   // 再读到 DPORT
                    Thread.Sleep(1000);   // 写超时（15×20ms）早已过去
                    Assert.DoesNotContain("写入参数异常，请使用2.0.5版本的配置软件再试！", form.Shown);
                    // DPORT is the last value written with extFlag off, and its new value reached
                    // the module.
                    Assert.Equal("6001", module.Values["DPORT"]);
                }
                finally
                {
                    NetworkRelay.extFlag = true;
                }
            }
        }

        [Fact]
        public void Write_WithNothingAnsweringEndsInTheWriteError()
        {
            NetworkRelay._radioIP = "127.0.0.9";
            form.Values["DHCP"] = "1";
            NetworkRelay.ShowState2Windows(EState.CfgWriteing);
            NetworkRelay.StartWriteTimeOutCheckThread();
            NetworkRelay.SendSetCmd("48:D2:24:02:76:BB", "127.0.0.9", enExeStatus.SETDHCPASK, "DHCP", NetworkRelay.SetGetDHCP, false);
            Stand.Until(() => form.Shown.Contains("写入参数异常，请使用2.0.5版本的配置软件再试！"), 5);
        }

        [Fact]
        public void Upgrade_SendsTheWholeImageAndReadsTheVersionAgain()
        {
            string bin = Path.GetTempFileName();
            // 300 bytes of i*7 modulo 256, so a frame that was dropped, repeated or out of order
            // would change the collected image.
            byte[] image = Enumerable.Range(0, 300).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(bin, image);
            using (Module module = Stand.StartModule("127.0.0.1"))
            {
                Find(module, "127.0.0.1");
                NetworkRelay.upgradeBin = new Upgrade(bin);
                // With upgradeBin set, the version reply leads into the upgrade.
                NetworkRelay.SendGetCmd(module.Mac, "127.0.0.1", "AT+VER=?\r\n", enExeStatus.ReadVersion, false);
                Stand.Until(() => form.Shown.Contains("固件升级完成！"), 30);
                // The module kept every frame once and in order; Boot false means it got the frame
                // with no frames left.
                Assert.Equal(image, module.Image);
                // Progress reached its maximum, 8 of 8.
                Assert.Equal(new[] { 8, 8 }, new[] { progressMax, progress });
                Assert.False(module.Boot);
            }
            File.Delete(bin);
        }

        [Fact]
        public void Upgrade_EndsInAnErrorWhenTheModuleStopsAnswering()
        {
            string bin = Path.GetTempFileName();
            File.WriteAllBytes(bin, new byte[100]);
            NetworkRelay._radioIP = "127.0.0.9";
            NetworkRelay.upgradeBin = new Upgrade(bin);
            NetworkRelay.upgradeTimeOut.Interval = 1;
            NetworkRelay.exeStatus = enExeStatus.ReadVersion;
            NetworkRelay.ProssData("48:D2:24:02:76:BB", "127.0.0.9", "<48:D2:24:02:76:BB>,<00:00:00:00:00:00>,+VER:V2.3.1\r\n");
            Stand.Until(() => form.Shown.Contains("升级异常，请重新升级！"), 10);
            File.Delete(bin);
        }

        [Fact]
        public void Upgrade_ResendsTheSameFrameWhileTheModuleIsSilent()
        {
            string bin = Path.GetTempFileName();
            // 600 bytes, so progress reaches 4 while frames are still left to send.
            File.WriteAllBytes(bin, Enumerable.Range(0, 600).Select(i => (byte)i).ToArray());
            UdpClient silent = null;
            using (Module module = Stand.StartModule("127.0.0.1"))
            {
                Find(module, "127.0.0.1");
                NetworkRelay.upgradeBin = new Upgrade(bin);
                // 第4帧发出后模块不再应答：它的地址上只收不答
                NetworkRelay.ShowProgress = n =>
                {
                    if (n != 4 || silent != null)
                        return;
                    NetworkRelay.upgradeTimeOut.Interval = 1;
                    module.Dispose();
                    silent = new UdpClient(new IPEndPoint(IPAddress.Loopback, 5000));
                };
                NetworkRelay.SendGetCmd(module.Mac, "127.0.0.1", "AT+VER=?\r\n", enExeStatus.ReadVersion, false);
                Stand.Until(() => silent != null, 30);
            }
            silent.Client.ReceiveTimeout = 10000;
            IPEndPoint from = null;
            // Each receive waits up to 10 seconds. The first frame caught may be one sent just
            // before the switch, so only the later two are compared.
            byte[][] frames = Enumerable.Range(0, 3).Select(i => silent.Receive(ref from)).ToArray();
            // Ends the upgrade so it stops resending while later tests run.
            NetworkRelay.SetUpgradeEndFlag(true);
            silent.Close();
            Assert.Equal(frames[1], frames[2]);   // 两次重发是同一帧
            File.Delete(bin);
        }

        [Fact]
        public void Replies_TurnIntoTheStateTextsAndAManualCommandIsAnswered()
        {
            string ok = "<48:D2:24:02:76:BB>,<00:00:00:00:00:00>,OK\r\n", err = "<48:D2:24:02:76:BB>,<00:00:00:00:00:00>,ERROR\r\n";
            var cases = new[]
            {
                Tuple.Create(enExeStatus.SETSCSWASK, EState.SequenceAdding, ok, "添加顺序控制参数完成！"),
                Tuple.Create(enExeStatus.SETSCSWASK, EState.SequenceAdding, err, "添加顺序控制参数出错，请检查参数！"),
                Tuple.Create(enExeStatus.SETSCSWASK, EState.SequenceStoping, ok, "停止命令已执行！"),
                Tuple.Create(enExeStatus.SETDLYSWASK, EState.LoopDeling, ok, "删除循环控制参数完成！"),
                Tuple.Create(enExeStatus.SETDLYSWASK, EState.LoopDeling, err, "删除循环控制参数出错，请重新操作！"),
                Tuple.Create(enExeStatus.SETIFSWASK, EState.IfswAdding, ok, "添加条件控制参数完成！"),
                Tuple.Create(enExeStatus.SETIFSWASK, EState.IfswDeling, err, "删除条件控制参数错误，请重新操作！"),
                Tuple.Create(enExeStatus.SETLINKAGE, EState.LinkAgeWriteing, ok, "写入联动控制参数完成！"),
                Tuple.Create(enExeStatus.SETLINKAGE, EState.LinkAgeWriteing, err, "写入联动控制参数错误！"),
                Tuple.Create(enExeStatus.GETLINKAGE, EState.LinkAgeReading, err, "读取联动控制参数错误！"),
                Tuple.Create(enExeStatus.GETLINKAGE, EState.LinkAgeReading, "<48:D2:24:02:76:BB>,<00:00:00:00:00:00>,+LINKAGE2:1,3,5\r\n", "读取联动控制参数完成！"),
            };
            // For each case the operation and the state are set by hand and one reply line is
            // parsed; the first shown text must be the expected one.
            foreach (var c in cases)
            {
                while (form.Shown.TryDequeue(out _)) { }
                NetworkRelay.exeStatus = c.Item1;
                NetworkRelay.eState = c.Item2;
                NetworkRelay.ProssData("48:D2:24:02:76:BB", "127.0.0.1", c.Item3);
                Assert.Equal(c.Item4, form.Shown.First());
            }
            // The LINKAGE2 reply puts its group number in front of the values: 2 and "1,3,5" give
            // "2,1,3,5".
            Assert.Equal("2,1,3,5", form.Values["LINKAGE"]);
            // 添加定时的应答是 ERROR：显示错误，不显示完成
            while (form.Shown.TryDequeue(out _)) { }
            NetworkRelay.exeStatus = enExeStatus.SETTIMESW2ASK;
            NetworkRelay.eState = EState.TimeAdding;
            NetworkRelay.ProssData("48:D2:24:02:76:BB", "127.0.0.1", err);
            Assert.Contains("添加定时错误，请检查参数！", form.Shown);
            Assert.DoesNotContain("添加定时参数完成！", form.Shown);

            using (Module module = Stand.StartModule("127.0.0.1"))
            {
                Find(module, "127.0.0.1");
                // 定时参数：16个通道逐个读，再读第二组
                form.Bind(typeof(NetworkRelay), typeof(NetworkRelay.SetGetDelegate), "TIMESW=SetGetTimeSw TIMESW2=SetGetTimeSw2 HOSTMOD=SetGetHostMod SLAVEMOD=SetGetSlaveMod");
                NetworkRelay.readAllTimeSwFlag = 3;
                NetworkRelay.timeSwCh = 1;
                NetworkRelay.eState = EState.TimeReading;
                NetworkRelay.SendGetCmd(module.Mac, "127.0.0.1", "AT+TIMESW=1,1?\r\n", enExeStatus.GETTIMESWASK, false);
                Stand.Until(() => form.Shown.Contains("读取定时参数完成！"));
                Assert.Equal(16, form.Read.Count(n => n == "TIMESW"));
                // The module's Command ignores the channel argument and answers with the one
                // stored text for the name, so every TIMESW read gets the same value, and the test
                // expects it in both TIMESW and TIMESW2.
                Assert.Equal(new[] { module.Values["TIMESW"], module.Values["TIMESW"] }, new[] { form.Values["TIMESW"], form.Values["TIMESW2"] });

                // 组网参数：WID、主机模式、从机模式，再一次收到每个输出通道的 KPPARAMn
                form.Bind(typeof(NetworkRelay), typeof(NetworkRelay.SetGetDelegate), "WID=SetGetNwWid");
                var kp = new List<string>();
                // Records each channel parameter with the read index it arrived under; returning v
                // hands the value back unchanged.
                NetworkRelay.SetGetRespChParam = v => { kp.Add(NetworkRelay.respChParamReadIndex + "=" + v); return v; };
                NetworkRelay.EnableRespControl = flag => { };
                lock (form.Read) form.Read.Clear();
                NetworkRelay.SendGetCmd(module.Mac, "127.0.0.1", "AT+WID=?\r\n", enExeStatus.GETNWWID, false);
                Stand.Until(() => form.Shown.Contains("读取组网控制参数完成！"));
                Assert.Equal(new[] { "WID", "HOSTMOD", "SLAVEMOD" }, form.Read);
                form.Matches(module, form.Read);
                // The module answers AT+KPPARAM0=? with one "+KPPARAMn:value" line per stored
                // KPPARAM key. They land at indexes 0 and 1 in order, so the test expects exactly
                // these two.
                Assert.Equal(new[] { "0=" + module.Values["KPPARAM1"], "1=" + module.Values["KPPARAM2"] }, kp);

                // Sends to the selected module; the command text and the module's reply both
                // appear among the shown texts.
                NetworkRelay.ManualSendAtCmd("AT+NAME=?\r\n");
                Stand.Until(() => form.Shown.Any(s => s.Contains("+NAME:702_数字DI模块_433")));
                Assert.Contains("AT+NAME=?\r\n", form.Shown);
            }
        }
    }
}
