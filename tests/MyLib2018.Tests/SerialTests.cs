using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MyLib2018.Protocol.Enum;
using ModuleStandIn;
using Xunit;

namespace MyLib2018.Tests
{
    // socat 做的一对 pty：A 端给库，B 端给模块替身或测试
    class PtyPair : IDisposable
    {
        public readonly string A, B;
        /// <summary>
        /// Each pair gets its own directory under the temp path, so parallel tests do not share
        /// link names.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "pty" + Guid.NewGuid().ToString("N"));
        readonly Process socat;

        public PtyPair()
        {
            Directory.CreateDirectory(dir);
            A = Path.Combine(dir, "A");
            B = Path.Combine(dir, "B");
            // raw with echo=0 passes bytes through unchanged and does not echo them back to the
            // writer, so each side sees only what the other sent.
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + A + " pty,raw,echo=0,link=" + B) { UseShellExecute = false });
            // socat creates the links asynchronously, so this blocks for up to 10 seconds until
            // both exist and fails the test otherwise.
            Stand.Until(() => File.Exists(A) && File.Exists(B), 10);
        }

        public void Dispose()
        {
            // Kills socat and waits for it to exit before removing the link directory and
            // everything in it.
            socat.Kill();
            socat.WaitForExit();
            Directory.Delete(dir, true);
        }
    }

    public class SerialTests
    {
        /// <summary>
        /// Collects every text passed to ShowMsg; a run that expects no errors asserts this is
        /// empty.
        /// </summary>
        readonly ConcurrentQueue<string> msgs = new ConcurrentQueue<string>();
        /// <summary>
        /// These stay null until the library hands over a value, and the Until waits key on that;
        /// xUnit builds a fresh instance per test, so each test starts with both null.
        /// </summary>
        string iotParam, linkStat;

        SerialPortComm Comm(string port)
        {
            var comm = new SerialPortComm(port, 115200);
            comm.SetGetIotParam = val => { if (val != null) iotParam = val; return "1,pk001,ps002,dev-07"; };
            comm.SetGetLinkStat = val => linkStat = val;
            // Returning true keeps the link state poll running, which is how linkStat gets filled.
            comm.GetAutoRefreshState = () => true;
            comm.ShowMsg = msgs.Enqueue;
            // Every caller gets a port that is already open; a failed open fails the test here.
            Assert.True(comm.OpenSerialPort());
            return comm;
        }

        [Fact]
        public void SerialPortComm_WritesReadsBackAndPollsTheLinkState()
        {
            using (var pty = new PtyPair())
            using (Module module = new Module(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "module.txt")))
            {
                module.Values["IOTLINKSTAT"] = "3";
                module.StartSerial(pty.B);
                SerialPortComm comm = Comm(pty.A);
                Assert.True(comm.CloseSerialPort());   // 关了再开：接收线程跟着停、跟着起
                Assert.True(comm.OpenSerialPort());
                comm.SetParam("IOTPARAM", comm.SetGetIotParam, EAtProceState.SetIotParamAck);
                // Waits for the setter callback to receive a non-null value after the write.
                Stand.Until(() => iotParam != null);
                Assert.Equal("1,pk001,ps002,dev-07", module.Values["IOTPARAM"]);
                Assert.Equal("1,pk001,ps002,dev-07", iotParam);
                Stand.Until(() => linkStat != null);
                Assert.Equal("3", linkStat);
                // No timeout or failure text was reported along the way.
                Assert.Empty(msgs);
                comm.StopAutoReadLinkStatThread();
                comm.Distroy();
            }
        }

        [Fact]
        public void SerialPortComm_ReportsATimeOutAndAFailedSet()
        {
            using (var pty = new PtyPair())
            {
                SerialPortComm comm = Comm(pty.A);
                comm.SetParam("IOTPARAM", comm.SetGetIotParam, EAtProceState.SetIotParamAck);
                // Nothing listens on B, so no answer comes; the test waits up to 5 seconds for the
                // timeout message.
                Stand.Until(() => msgs.Contains("设置IOT参数响应超时！"), 5);
                comm.Distroy();
            }
            using (var pty = new PtyPair())
            using (Module module = new Module(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "module.txt")))
            {
                module.Values.Remove("IOTPARAM");
                module.StartSerial(pty.B);
                SerialPortComm comm = Comm(pty.A);
                comm.SetParam("IOTPARAM", comm.SetGetIotParam, EAtProceState.SetIotParamAck);
                Stand.Until(() => msgs.Contains("设置IOT参数失败！"), 5);
                Assert.Null(iotParam);
                comm.Distroy();
            }
            // 值行后面跟着 OK 行的应答：只取值
            using (var pty = new PtyPair())
            using (var far = new SerialPort(pty.B, 115200) { NewLine = "\r\n", ReadTimeout = 5000 })
            {
                far.Open();
                SerialPortComm comm = Comm(pty.A);
                comm.GetParam("IOTPARAM", EAtProceState.GetIotParamAck);
                // The far end first reads the query line the library sent, which checks the
                // command text, and only then answers by hand.
                Assert.Equal("AT+IOTPARAM=?", far.ReadLine());
                // A value line, a blank line, then OK, all ending in CRLF; only the text after the
                // +IOTPARAM: prefix may reach the callback.
                far.Write("+IOTPARAM:1,pk9,ps9,dev-9\r\n\r\nOK\r\n");
                Stand.Until(() => iotParam != null);
                Assert.Equal("1,pk9,ps9,dev-9", iotParam);
                comm.StopAutoReadLinkStatThread();
                comm.Distroy();
            }
        }

        [Fact]
        public void SerialPortDebug_SendsReceivesAndCounts()
        {
            using (var pty = new PtyPair())
            using (var far = new SerialPort(pty.B, 115200) { ReadTimeout = 5000 })
            {
                far.Open();
                var received = new ConcurrentQueue<byte>();
                var debug = new SerialPortDebug(pty.A, 115200, 8, StopBits.One, Parity.None);
                debug.ReceiveMsgShow = bytes => { foreach (byte b in bytes) received.Enqueue(b); };
                Assert.True(debug.OpenSerialPort());
                Assert.True(debug.CloseSerialPort());   // 关了再开：接收线程跟着停、跟着起
                Assert.True(debug.OpenSerialPort());
                debug.SetDtr(true);
                debug.SetRts(true);

                // The 10 ASCII bytes of this text plus the 3 raw bytes below make the 13 bytes the
                // far end must read.
                Assert.True(debug.SendText("AT+VER=?\r\n"));
                Assert.True(debug.SendByte(new byte[] { 0x01, 0xFE, 0x0D }));
                byte[] got = new byte[13];
                // Read may return fewer bytes than asked, so n advances until all 13 have arrived;
                // each call is bounded by the 5 second ReadTimeout.
                for (int n = 0; n < got.Length;)
                    n += far.Read(got, n, got.Length - n);
                Assert.Equal(Encoding.ASCII.GetBytes("AT+VER=?\r\n").Concat(new byte[] { 0x01, 0xFE, 0x0D }), got);
                // SendCount counts bytes across both sends, not calls.
                Assert.Equal(13, debug.SendCount);

                far.Write(new byte[] { 0x10, 0x20, 0x30, 0x40 }, 0, 4);
                // The bytes come in on the receive thread; the queue keeps their order for the
                // exact comparison below.
                Stand.Until(() => received.Count == 4);
                Assert.Equal(new byte[] { 0x10, 0x20, 0x30, 0x40 }, received);
                Assert.Equal(4, debug.ReceiveCount);

                debug.ClearReceiveCount();
                debug.ClearSendCount();
                // Both counters are back to zero after the clears.
                Assert.Equal(new[] { 0, 0 }, new[] { debug.ReceiveCount, debug.SendCount });
                debug.StopReceiveThread();
                Assert.True(debug.CloseSerialPort());
            }
        }

        [Fact]
        public void SerialPortDebug_OpenOnAMissingPortShowsABoxAndFails()
        {
            var debug = new SerialPortDebug("/dev/no-such-port", 115200, 8, StopBits.One, Parity.None);
            bool opened = true;
            // opened starts true, so a final false can only come from the return value of
            // OpenSerialPort.
            var t = new Thread(() => opened = debug.OpenSerialPort());
            // Windows Forms UI needs an STA thread; OpenSerialPort is expected to show a message
            // box there and block until it is closed.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            // 像用户一样关掉提示框
            System.Windows.Forms.Form box = null;
            // Application.OpenForms lists the box once it is shown; this polls up to 10 seconds
            // for the first open form.
            Stand.Until(() => (box = Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault()) != null, 10);
            Assert.Contains("MessageBox", box.GetType().Name);
            // Close has to run on the thread that owns the box, hence Invoke; closing it lets
            // OpenSerialPort return.
            box.Invoke(new Action(box.Close));
            // The 10 second join limit makes a box that never closes fail the test instead of
            // hanging it.
            Assert.True(t.Join(10000));
            Assert.False(opened);
        }
    }
}
