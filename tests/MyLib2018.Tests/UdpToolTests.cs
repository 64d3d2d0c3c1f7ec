using System;
using System.Linq;
using MyLib2018.BasicEnum;
using ModuleStandIn;
using Xunit;

namespace MyLib2018.Tests
{
    public class CNetMomitorTests
    {
        /// <summary>
        /// Seven name=field pairs, in the order the read chain is expected to fill them.
        /// </summary>
        const string Settings = "DHCP=SetGetDHCP GATEWAY=SetGetGateWay MASK=SetGetMask IP=SetGetIP PINGIP=SetGetPingIP NAME=SetGetName PINGPARAM=SetGetPingParam";

        [Fact]
        public void SearchReadWriteAndManualCommand()
        {
            var form = new Form();
            form.Bind(typeof(CNetMomitor), typeof(CNetMomitor.SetGetDelegate), Settings);
            CNetMomitor.ShowdgvDeviceList = mac => form.Show("列表 " + mac);
            CNetMomitor.DisplayMsg = form.Show;
            // Both enable callbacks do nothing, since there are no real controls.
            CNetMomitor.controlsEnable = CNetMomitor.ResetControls = flag => { };
            CNetMomitor._radioIP = "127.0.0.3";
            // PINGSTAT is set to 2, and the expected link state below is 2 rather than the 1 the
            // other classes see.
            using (Module module = Stand.StartModule("127.0.0.3", m => m.Values["PINGSTAT"] = "2"))
            {
                CNetMomitor.CreateRecThread();
                CNetMomitor.RadioAT();
                // The search answer adds the device under its MAC, and linkStat is filled
                // afterwards, so the test waits for both.
                Stand.Until(() => CNetMomitor._dicCDviceInfo.ContainsKey(module.Mac) && CNetMomitor._dicCDviceInfo[module.Mac].linkStat != null);
                CDeviceInfo dev = CNetMomitor._dicCDviceInfo[module.Mac];
                Assert.Equal(new[] { "127.0.0.3", "702_数字DI模块_433", "2" }, new[] { dev.IP, dev.DeviceName, dev.linkStat });

                CNetMomitor._currSelectMac = dev.MAC;
                // One DHCP query starts the chain; 7 entries in Read mean every setting came back.
                CNetMomitor.SendGetCmd(dev.MAC, dev.IP, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK);
                Stand.Until(() => form.Read.Count == 7);
                Assert.Equal(Form.Names(Settings), form.Read);
                form.Matches(module, Form.Names(Settings));

                form.Values["NAME"] = "监控一号";
                form.Values["PINGIP"] = "192.168.1.8";
                form.Values["PINGPARAM"] = "5,30";
                // Snapshot taken before the write, holding the edited NAME, PINGIP and PINGPARAM.
                Form written = form.Copy();
                CNetMomitor.SendSetCmd(dev.MAC, dev.IP, enExeStatus.SETDHCPASK, "DHCP", CNetMomitor.SetGetDHCP);
                // 7 entries from the first read plus 7 from the readback make 14.
                Stand.Until(() => form.Read.Count == 14);   // 写完后重新读一遍
                written.Matches(module, Form.Names(Settings));

                CNetMomitor.ManualSendAtCmd("AT+PINGSTAT=?\r\n");
                Stand.Until(() => form.Shown.Any(s => s.Contains("+PINGSTAT:2")));
                // The sent command is shown as well as the reply.
                Assert.Contains("AT+PINGSTAT=?\r\n", form.Shown);
                form.ReadTimeSw(module, typeof(CNetMomitor), typeof(CNetMomitor.SetGetDelegate), CNetMomitor.ReadTimeSw);
            }
        }
    }

    public class CNetMomitor2Tests
    {
        /// <summary>
        /// Nine controls are listed here; PINGIP is bound separately below, which is why the chain
        /// has 14 names.
        /// </summary>
        const string Settings = "DHCP=SetGetDHCP GATEWAY=SetGetGateWay MASK=SetGetMask IP=SetGetIP PINGSTAT=SetGetPingStat NAME=SetGetName " +
            "POWRSTSET=SetGetPowRstSet PINGPARAM=SetGetPingParam TIME=SetGetTime";
        /// <summary>
        /// Expected read order; PINGIP1 to PINGIP5 all arrive through the one SetGetPingIP
        /// callback.
        /// </summary>
        static readonly string[] Chain = { "DHCP", "GATEWAY", "MASK", "IP", "PINGIP1", "PINGIP2", "PINGIP3", "PINGIP4", "PINGIP5", "PINGSTAT", "NAME", "POWRSTSET", "PINGPARAM", "TIME" };

        [Fact]
        public void SearchReadWriteAndManualCommand()
        {
            var form = new Form();
            form.Bind(typeof(CNetMomitor2), typeof(CNetMomitor2.SetGetDelegate), Settings);
            // 五个PINGIP共用一个回调，窗体按 pingIpIndex 取对应的控件
            CNetMomitor2.SetGetPingIP = val => form.SetGet("PINGIP" + (CNetMomitor2.pingIpIndex + 1), val);
            CNetMomitor2.ShowdgvDeviceList = mac => form.Show("列表 " + mac);
            // DisplayMsg and ShowMessage both feed Shown, so the completion text is caught
            // whichever one carries it.
            CNetMomitor2.DisplayMsg = CNetMomitor2.ShowMessage = form.Show;
            CNetMomitor2.controlsEnable = CNetMomitor2.ResetControls = flag => { };
            CNetMomitor2._radioIP = "127.0.0.4";
            using (Module module = Stand.StartModule("127.0.0.4"))
            {
                CNetMomitor2.CreateRecThread();
                CNetMomitor2.RadioAT();
                // Here the wait is on the device list callback rather than on linkStat.
                Stand.Until(() => form.Shown.Contains("列表 " + module.Mac));
                CDeviceInfo dev = CNetMomitor2._dicCDviceInfo[module.Mac];
                Assert.Equal(new[] { "127.0.0.4", "702_数字DI模块_433", "1" }, new[] { dev.IP, dev.DeviceName, dev.linkStat });

                CNetMomitor2._currSelectMac = dev.MAC;
                CNetMomitor2.SendGetCmd(dev.MAC, dev.IP, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK);
                // 14 entries mean the whole chain, including the five PINGIP slots, was read.
                Stand.Until(() => form.Read.Count == 14);
                Assert.Equal(Chain, form.Read);
                form.Matches(module, Chain);

                form.Values["PINGIP3"] = "10.0.0.3";
                form.Values["POWRSTSET"] = "1";
                form.Values["TIME"] = "2026-12-10 10:00:00";
                Form written = form.Copy();
                CNetMomitor2.SendSetCmd(dev.MAC, dev.IP, enExeStatus.SETDHCPASK, "DHCP", CNetMomitor2.SetGetDHCP);
                // 14 + 10 = 24: the readback covers DHCP through PINGSTAT, and the completion
                // message must also have been shown.
                Stand.Until(() => form.Shown.Contains("参数写入完成！") && form.Read.Count == 24);   // 重新读到 PINGSTAT 为止
                // PINGSTAT is left out of the comparison; every other chain value must match the
                // snapshot.
                written.Matches(module, Chain.Except(new[] { "PINGSTAT" }));

                CNetMomitor2.ManualSendAtCmd("AT+POWRSTSET=?\r\n");
                Stand.Until(() => form.Shown.Any(s => s.Contains("+POWRSTSET:1")));
                form.ReadTimeSw(module, typeof(CNetMomitor2), typeof(CNetMomitor2.SetGetDelegate), CNetMomitor2.ReadTimeSw);
            }
        }
    }

    public class CTCP232Tests
    {
        /// <summary>
        /// 24 settings, read in this order by one chain.
        /// </summary>
        const string Settings = "DHCP=SetGetDHCP GATEWAY=SetGetGateWay MASK=SetGetMask IP=SetGetIP DYNPORT=SetGetDynPort PORT=SetGetPort " +
            "MODEL=SetGetModel DNSEN=SetGetDNSEN DIP=SetGetDIPandDomainName DPORT=SetGetDPort NAME=SetGetName WID=SetGetWID " +
            "RESTIM=SetGetRestIM TCPREG=SetGetTcpreg USRREG=SetGetUsrreg THEARTEN=SetGetTheartEn THEARTIM=SetGetTheartIM " +
            "THEARTDT=SetGetTHearTDT UART=SetGetUART PACKBYTE=SetGetPackByte PACKLEN=SetGetPackLen UHEARTEN=SetGetUheartEn " +
            "UHEARTIM=SetGetUheartIm UHEARTDT=SetGetUhearTDT";

        [Fact]
        public void SearchReadWriteAndManualCommand()
        {
            var form = new Form();
            form.Bind(typeof(CTCP232), typeof(CTCP232.SetGetDelegate), Settings);
            CTCP232.ShowdgvDeviceList = mac => form.Show("列表 " + mac);
            CTCP232.DisplayMsg = form.Show;
            CTCP232.controlsEnable = CTCP232.ResetControls = flag => { };
            CTCP232._radioIP = "127.0.0.5";
            using (Module module = Stand.StartModule("127.0.0.5"))
            {
                CTCP232.CreateRecThread();
                CTCP232.RadioAT();
                Stand.Until(() => CTCP232._dicCDviceInfo.ContainsKey(module.Mac) && CTCP232._dicCDviceInfo[module.Mac].linkStat != null);
                CDeviceInfo dev = CTCP232._dicCDviceInfo[module.Mac];
                Assert.Equal(new[] { "127.0.0.5", "702_数字DI模块_433", "1" }, new[] { dev.IP, dev.DeviceName, dev.linkStat });

                CTCP232._currSelectMac = dev.MAC;
                CTCP232.SendGetCmd(dev.MAC, dev.IP, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK);
                // All 24 have been read once.
                Stand.Until(() => form.Read.Count == 24);
                Assert.Equal(Form.Names(Settings), form.Read);
                form.Matches(module, Form.Names(Settings));

                form.Values["PORT"] = "8899";
                form.Values["PACKLEN"] = "1024";
                form.Values["UHEARTDT"] = "ping";
                Form written = form.Copy();
                CTCP232.SendSetCmd(dev.MAC, dev.IP, enExeStatus.SETDHCPASK, "DHCP", CTCP232.SetGetDHCP);
                // 23 is the 24 names minus DHCP.
                Stand.Until(() => form.Read.Count == 24 + 23);   // 写完后从 GATEWAY 起重新读
                written.Matches(module, Form.Names(Settings));

                CTCP232.ManualSendAtCmd("AT+LINKSTAT=?\r\n");
                Stand.Until(() => form.Shown.Any(s => s.Contains("+LINKSTAT:1")));
                form.ReadTimeSw(module, typeof(CTCP232), typeof(CTCP232.SetGetDelegate), CTCP232.ReadTimeSw);
            }
        }
    }

    public class SetToolTests
    {
        /// <summary>
        /// Five IOT names and four remote-power names, bound together in the constructor.
        /// </summary>
        const string Iot = "IOTNAME=SetGetIotName IOTKEY=SetGetIotKey IOTSECRET=SetGetIotSecret IOTEN=SetGetIotEn IOTLINKSTAT=SetGetIotLinkStat";
        const string Yc = "NAME=SetGetDevName WID=SetGetDevId MAC=SetGetMac TIME=SetGetTime";

        readonly Form form = new Form();
        /// <summary>
        /// Counts TestResult calls.
        /// </summary>
        int results;

        /// <summary>
        /// xUnit runs this constructor before each test, which rebinds the static fields to this
        /// instance's form and starts the receive thread again.
        /// </summary>
        public SetToolTests()
        {
            form.Bind(typeof(SetTool), typeof(SetTool.SetGetDelegate), Iot + " " + Yc);
            SetTool.ShowdgvDeviceList = mac => form.Show("列表 " + mac);
            SetTool.DisplayMsg = form.Show;
            // Leaves the marker text 可用 in Shown, which the read test waits on.
            SetTool.ControlsEnable = flag => form.Show("可用");
            SetTool.TestResult = () => results++;
            SetTool.SetDefaultResult = flag => form.Show("默认 " + flag);
            SetTool._radioIP = "127.0.0.6";
            SetTool.CreateRecThread();
        }

        [Fact]
        public void SearchReadAndWriteTheIotAndRemotePowerSettings()
        {
            using (Module module = Stand.StartModule("127.0.0.6"))
            {
                SetTool.RadioAT();
                Stand.Until(() => SetTool._dicCDviceInfo.ContainsKey(module.Mac) && SetTool._dicCDviceInfo[module.Mac].linkStat != null);
                CDeviceInfo dev = SetTool._dicCDviceInfo[module.Mac];
                Assert.Equal(new[] { "127.0.0.6", "702_数字DI模块_433", "1" }, new[] { dev.IP, dev.DeviceName, dev.linkStat });
                SetTool._currSelectMac = dev.MAC;

                SetTool.SendGetCmd(dev.MAC, dev.IP, "AT+IOTNAME=?\r\n", enExeStatus.GETIOTNAME);
                // The IOT chain is expected to be done once the tool re-enables its controls.
                Stand.Until(() => form.Shown.Contains("可用"));
                Assert.Equal(Form.Names(Iot), form.Read);
                form.Matches(module, Form.Names(Iot));

                form.Values["IOTNAME"] = "relay-07";
                form.Values["IOTSECRET"] = "n3wS3cret";
                Form written = form.Copy();
                SetTool.SendSetCmd(dev.MAC, dev.IP, enExeStatus.SETIOTNAME, "IOTNAME", SetTool.SetGetIotName);
                // 5 entries from the first read plus 5 from the readback.
                Stand.Until(() => form.Read.Count == 10);   // 写完后重新读
                written.Matches(module, Form.Names(Iot));

                SetTool.SendGetCmd(dev.MAC, dev.IP, "AT+NAME=?\r\n", enExeStatus.YCGetDevNameAck);
                // Four more entries, 14 in total, for the remote-power names.
                Stand.Until(() => form.Read.Count == 14);
                // Skip(10) leaves only the entries from this second chain.
                Assert.Equal(Form.Names(Yc), form.Read.Skip(10));
                form.Matches(module, Form.Names(Yc));

                form.Values["NAME"] = "远程电源";
                form.Values["WID"] = "9";
                written = form.Copy();
                SetTool.SendSetCmd(dev.MAC, dev.IP, enExeStatus.YCSetDevNameAck, "NAME", SetTool.SetGetDevName);
                // The readback after the set adds four more entries, bringing the total to 18.
                Stand.Until(() => form.Read.Count == 18);
                // Only the two edited names are compared.
                written.Matches(module, new[] { "NAME", "WID" });
            }
        }

        [Fact]
        public void ProductionUse_WritesOnTheSearchAnswerAndReportsTheReadBack()
        {
            try
            {
                using (Module module = Stand.StartModule("127.0.0.6"))
                {
                    // With ProductionUse on, the search answer itself leads to writing the form's
                    // IOT values, and TestResult fires once after the readback.
                    SetTool.ProductionUse = true;
                    form.Values["IOTNAME"] = "line-1"; form.Values["IOTKEY"] = "k"; form.Values["IOTSECRET"] = "s"; form.Values["IOTEN"] = "1";
                    SetTool.RadioAT();
                    Stand.Until(() => results == 1);
                    // Read holds the four IOT names that came back, in this order.
                    Assert.Equal(new[] { "IOTNAME", "IOTKEY", "IOTSECRET", "IOTEN" }, form.Read);
                    Assert.Equal("line-1", module.Values["IOTNAME"]);

                    // With OEMProductionUse also on, the next search writes NAME and WID, and four
                    // more reads bring Read to 8.
                    SetTool.OEMProductionUse = true;
                    form.Values["NAME"] = "OEM电源"; form.Values["WID"] = "3";
                    SetTool.RadioAT();
                    Stand.Until(() => form.Read.Count == 8);
                    Assert.Equal(new[] { "OEM电源", "3" }, new[] { module.Values["NAME"], module.Values["WID"] });

                    SetTool.OnlyRead = true;
                    module.Values["WID"] = "4";
                    SetTool.RadioAT();
                    Stand.Until(() => form.Read.Count == 12);
                    Assert.Equal("4", form.Values["WID"]);
                    Assert.Equal(1, results);
                }
            }
            finally
            {
                // The flags are static, so they are reset even after a failure to keep them out of
                // later tests.
                SetTool.ProductionUse = SetTool.OEMProductionUse = SetTool.OnlyRead = false;
            }
        }

        [Fact]
        public void DefaultReply_GivesTrueForOkAndFalseOtherwise()
        {
            // exeStatus is set directly, so ProssData treats the next lines as answers to a
            // default-setting request.
            SetTool.exeStatus = enExeStatus.YCDefaultAck;
            // An answer ending in OK must report True, and one ending in ERROR must report False.
            SetTool.ProssData("48:D2:24:02:76:BB", "127.0.0.6", "<48:D2:24:02:76:BB>,<00:00:00:00:00:00>,OK\r\n");
            SetTool.ProssData("48:D2:24:02:76:BB", "127.0.0.6", "<48:D2:24:02:76:BB>,<00:00:00:00:00:00>,ERROR\r\n");
            // Shown holds only these two entries, so nothing else was displayed.
            Assert.Equal(new[] { "默认 True", "默认 False" }, form.Shown);
        }
    }
}
