using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using ModuleStandIn;
using Xunit;

namespace MyLib2018.Tests
{
    // 测试用的公共部分：模块替身、回环网卡、窗体式的参数表
    static class Stand
    {
        public static Module StartModule(string ip, Action<Module> edit = null)
        {
            var module = new Module(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "module.txt"));
            // The edit runs before StartUdp, so changed values are in place for the first query.
            edit?.Invoke(module);
            module.StartUdp(ip, 5000);
            return module;
        }

        // 回环网卡：没有硬件地址，用库自己的全零默认值
        public static NetCardInfo LoopbackCard()
        {
            // First throws if the machine has no loopback interface.
            NetworkInterface lo = NetworkInterface.GetAllNetworkInterfaces().First(n => n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
            var card = new NetCardInfo();
            card.adapter.Id = lo.Id;
            card.adapter.Name = lo.Name;
            card.adapter.Description = lo.Description;
            card.adapter.GetPhysicalAddress = "000000000000";
            card.IPv4List.Add("127.0.0.1");
            return card;
        }

        public static void Until(Func<bool> done, int seconds = 20)
        {
            // Measured on the wall clock, with the condition checked every 20 ms.
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
                Thread.Sleep(20);
            // done is evaluated once more after the loop, so a condition that turns true right at
            // the deadline still passes.
            Assert.True(done(), "timed out");
        }
    }

    // 窗体上的参数控件：带值调用时显示该值，不带值调用时返回控件里的值
    class Form
    {
        /// <summary>
        /// Current value of each control by name; it is concurrent because library callbacks run on
        /// receive threads while the test reads and edits it.
        /// </summary>
        public ConcurrentDictionary<string, string> Values = new ConcurrentDictionary<string, string>();
        public ConcurrentQueue<string> Shown = new ConcurrentQueue<string>();
        /// <summary>
        /// Names that received a non-null value, in arrival order; this plain List is guarded by
        /// the lock in SetGet.
        /// </summary>
        public List<string> Read = new List<string>();

        public string SetGet(string name, string val)
        {
            // A null val asks for the control's value and leaves Read untouched.
            if (val != null)
            {
                Values[name] = val;
                lock (Read) Read.Add(name);
            }
            string v;
            // An absent name yields null.
            return Values.TryGetValue(name, out v) ? v : null;
        }

        public void Show(string text)
        {
            Shown.Enqueue(text);
        }

        // 模块替身里的这些值已到窗体（或窗体的值已写进模块）
        public void Matches(Module module, IEnumerable<string> names)
        {
            foreach (string name in names)
                Assert.Equal(name + "=" + module.Values[name], name + "=" + Values[name]);
        }

        // 定时开关：第一组（ReadTimeSw()）、第二组（ReadTimeSw("3")）的应答到各自的回调
        public void ReadTimeSw(Module module, Type type, Type delegateType, Action<string> readTimeSw)
        {
            // Only the two time-switch fields are rebound, to TIMESW and TIMESW2.
            Bind(type, delegateType, "TIMESW=SetGetTimeSw TIMESW2=SetGetTimeSw2");
            readTimeSw(null);
            Stand.Until(() => Values.ContainsKey("TIMESW"));
            readTimeSw("3");
            Stand.Until(() => Values.ContainsKey("TIMESW2"));
            Assert.Equal(new[] { module.Values["TIMESW"], module.Values["TIMESW"] }, new[] { Values["TIMESW"], Values["TIMESW2"] });
        }

        public Form Copy()
        {
            // Copies only Values, and Shown and Read start empty; later readbacks into the
            // original leave this snapshot unchanged.
            return new Form { Values = new ConcurrentDictionary<string, string>(Values) };
        }

        public static string[] Names(string map)
        {
            // For example, "DHCP=SetGetDHCP IP=SetGetIP" gives DHCP and IP.
            return map.Split(' ').Select(p => p.Split('=')[0]).ToArray();
        }

        // 把 "名称=字段" 表里的每个 SetGet 字段接到本窗体
        public void Bind(Type type, Type delegateType, string map)
        {
            foreach (string pair in map.Split(' '))
            {
                string[] nf = pair.Split('=');
                // nf is declared inside the loop, so each closure keeps its own name.
                Func<string, string> f = val => SetGet(nf[0], val);
                // SetValue with a null target requires a static field, and its delegate type must
                // match Func<string, string>; a missing field or mismatched signature throws here.
                type.GetField(nf[1]).SetValue(null, Delegate.CreateDelegate(delegateType, f.Target, f.Method));
            }
        }
    }
}
