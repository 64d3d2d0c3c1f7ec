// 示例：配置软件的一小部分。经本机回环网卡搜索模块，打印找到的模块，再读出第一个模块的配置参数。
// 先启动模块替身（见 README），再运行：mono example/bin/Debug/net48/RelayExample.exe [模块地址，默认127.0.0.1]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using MyLib2018;
using MyLib2018.BasicEnum;

namespace RelayExample
{
    class Program
    {
        /// <summary>
        /// Returns 0 once the configuration-read completion message arrives within 10 seconds, and
        /// 1 if no module is found or that wait times out.
        /// </summary>
        static int Main(string[] args)
        {
            NetworkRelay._radioIP = args.Length > 0 ? args[0] : "127.0.0.1";
            NetworkRelay.aesKey = NetworkRelay.AesDefalutKey;

            // 回环网卡：没有硬件地址，用全零
            NetworkInterface lo = NetworkInterface.GetAllNetworkInterfaces().First(n => n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
            // The loopback entry is built by hand and added to CReadNetCard._nciList before
            // RadioAT starts the search.
            NetCardInfo card = new NetCardInfo();
            card.adapter.Name = lo.Name;
            card.adapter.Description = lo.Description;
            card.adapter.GetPhysicalAddress = "000000000000";
            card.IPv4List.Add("127.0.0.1");
            CReadNetCard._nciList.Add(card);

            // 搜索设备
            NetworkRelay.RadioAT();
            // _dicCDviceInfo is read once after a fixed 2-second pause, with no retry.
            Thread.Sleep(2000);
            foreach (CDeviceInfo dev in NetworkRelay._dicCDviceInfo.Values)
                Console.WriteLine("{0}  {1}  {2}  {3}  输出{4} 输入{5}  加密{6}", dev.MAC, dev.IP, dev.Ver, dev.DeviceName, dev.OutputChNum, dev.InputChNum, dev.EncryptyEN);
            if (NetworkRelay._dicCDviceInfo.Count == 0)
            {
                Console.WriteLine("没有找到模块");
                return 1;
            }

            // 读取第一个模块的配置参数：每个 SetGet 回调收到一个值就打印
            CDeviceInfo first = NetworkRelay._dicCDviceInfo.Values.First();
            // Selects the first module and copies its encryption flag into aesEN, which SendGetCmd
            // receives below.
            NetworkRelay._currSelectMac = first.MAC;
            NetworkRelay.aesEN = first.EncryptyEN;
            Dictionary<string, string> values = new Dictionary<string, string>();
            // Each public field of type SetGetDelegate gets its own callback, keyed by the field
            // name without "SetGet", so a field SetGetX is printed as X.
            foreach (FieldInfo f in typeof(NetworkRelay).GetFields().Where(f => f.FieldType == typeof(NetworkRelay.SetGetDelegate)))
            {
                string name = f.Name.Replace("SetGet", "");
                // A non-null value is stored and printed; a null argument just returns the last
                // stored value, or null if none has arrived.
                f.SetValue(null, new NetworkRelay.SetGetDelegate(val =>
                {
                    if (val != null)
                    {
                        values[name] = val;
                        Console.WriteLine("  {0} = {1}", name, val);
                    }
                    return values.ContainsKey(name) ? values[name] : null;
                }));
            }
            // done is set only when ShowState reports exactly the completion text, so any other
            // wording makes Main wait the full 10 seconds and return 1.
            ManualResetEvent done = new ManualResetEvent(false);
            NetworkRelay.ShowState = state =>
            {
                Console.WriteLine(state);
                if (state == "读取配置参数完成！")
                    done.Set();
            };
            NetworkRelay.ShowState2Windows(EState.CfgReading);
            NetworkRelay.SendGetCmd(first.MAC, first.IP, "AT+DHCP=?\r\n", enExeStatus.GETDHCPASK, NetworkRelay.aesEN);
            return done.WaitOne(10000) ? 0 : 1;
        }
    }
}
