/*
 * Drives DebuggingAssistant through three modes over loopback: 0 as a TCP server, 1 as a TCP
 * client and 2 as UDP. Each test routes the assistant's display and counter callbacks into this
 * class's queue and fields, and exchanges data with a plain .NET socket at the other end. It then
 * checks the shown text and the receive and send counts. Finally it checks that Stop releases the
 * port and ends the worker threads without unhandled exceptions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MyLib2018.DebugAssistant;
using Xunit;

namespace MyLib2018.Tests
{
    public class DebugAssistantTests
    {
        /// <summary>
        /// Filled from the assistant's callbacks while the test thread reads it, hence a concurrent
        /// queue; received and sent keep only the last count reported.
        /// </summary>
        readonly ConcurrentQueue<string> shown = new ConcurrentQueue<string>();
        int received, sent;

        DebuggingAssistant Assistant()
        {
            return new DebuggingAssistant
            {
                IpPortMsgShow = (ip, port, buf) => shown.Enqueue(ip + ":" + port + " " + Encoding.ASCII.GetString(buf)),
                ShowReceiveCount = n => received = n,
                ShowSendCount = n => sent = n
            };
        }

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused port; the listener is stopped at once so
        /// the assistant or the test can bind that port itself.
        /// </summary>
        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// NetworkStream.Read may return fewer bytes than asked for, so this loops until exactly n
        /// bytes have arrived, and blocks while the peer has sent fewer.
        /// </summary>
        static string Read(NetworkStream s, int n)
        {
            byte[] buf = new byte[n];
            for (int got = 0; got < n;)
                got += s.Read(buf, got, n - got);
            return Encoding.ASCII.GetString(buf);
        }

        [Fact]
        public void TcpServer_ReceivesCountsAnswersAndDropsAClient()
        {
            int port = FreePort();
            var da = Assistant();
            da.Start(0, "127.0.0.1", port);
            var server = (TcpServer)da.TcpIp;
            var listed = new ConcurrentQueue<string>();
            // Set after Start. Each listing is the comma-joined set of client addresses, and each
            // removal is the address with a leading minus.
            server.ShowIp2ComboBox = dic => listed.Enqueue(string.Join(",", dic.Keys));
            server.RemoveIp2ComboBox = ip => listed.Enqueue("-" + ip);

            using (var client = new System.Net.Sockets.TcpClient("127.0.0.1", port))
            {
                int local = ((IPEndPoint)client.Client.LocalEndPoint).Port;
                client.GetStream().Write(Encoding.ASCII.GetBytes("hello"), 0, 5);
                Stand.Until(() => shown.Contains("127.0.0.1:" + local + " hello"));
                Assert.Equal(5, received);
                Stand.Until(() => listed.Contains("127.0.0.1"));

                // SendData picks the client by address plus port, here the client's own local
                // port.
                da.TcpIp.SendData("127.0.0.1", local, Encoding.ASCII.GetBytes("AT\r\n"));
                Assert.Equal("AT\r\n", Read(client.GetStream(), 4));
                Assert.Equal(4, sent);
            }
            // Disposing the client closes it normally, and that alone must remove its entry.
            Stand.Until(() => listed.Contains("-127.0.0.1"));
            // 客户端异常断开（RST）：同样删除该客户端
            using (var rude = new System.Net.Sockets.TcpClient("127.0.0.1", port))
            {
                rude.GetStream().Write(Encoding.ASCII.GetBytes("bye"), 0, 3);
                Stand.Until(() => shown.Any(s => s.EndsWith(" bye")));
                // LingerOption(true, 0) is what makes the Close below reset the connection instead
                // of shutting it down.
                rude.Client.LingerState = new LingerOption(true, 0);
                rude.Client.Close();
            }
            // Two removals by now: one for the normal close and one for the reset.
            Stand.Until(() => listed.Count(s => s == "-127.0.0.1") == 2);
            var errors = new ConcurrentQueue<object>();
            UnhandledExceptionEventHandler onError = (o, e) => errors.Enqueue(e.ExceptionObject);
            AppDomain.CurrentDomain.UnhandledException += onError;
            // Taken before Stop so the test can wait for the accept loop to end afterwards.
            Thread accept = server.AcceptThread;
            using (var first = new System.Net.Sockets.TcpClient("127.0.0.1", port))
            using (var second = new System.Net.Sockets.TcpClient("127.0.0.1", port))   // 同一地址重连：替换上一个
            {
                int local = ((IPEndPoint)second.Client.LocalEndPoint).Port;
                second.GetStream().Write(Encoding.ASCII.GetBytes("again"), 0, 5);
                Stand.Until(() => shown.Contains("127.0.0.1:" + local + " again"));
                // Four listings in all: one each for the earlier normal and reset clients, and one
                // each for first and second here, since all share the address 127.0.0.1.
                Stand.Until(() => listed.Count(s => s == "127.0.0.1") == 4);
                da.TcpIp.SendData("127.0.0.1", local, Encoding.ASCII.GetBytes("OK"));
                Assert.Equal("OK", Read(second.GetStream(), 2));
                da.Stop(0);   // 客户端仍连接时关闭
            }
            accept.Join(5000);
            AppDomain.CurrentDomain.UnhandledException -= onError;
            Assert.Empty(errors);   // 关闭时 Accept 和被替换客户端的异常不出线程
            // Starting a listener on the same port succeeds only if Stop closed the listening
            // socket; otherwise Start throws.
            var again = new TcpListener(IPAddress.Any, port);
            again.Start();
            again.Stop();
        }

        [Fact]
        public void TcpClient_SendsReceivesAndCounts()
        {
            int port = FreePort();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var da = Assistant();
            // Mode 1 connects out to the given address and port; the test's listener accepts that
            // one connection and then stops listening.
            da.Start(1, "127.0.0.1", port);
            using (Socket far = listener.AcceptSocket())
            {
                listener.Stop();
                far.Send(Encoding.ASCII.GetBytes("+OK"));
                // In client mode the shown message carries the server's port, the far end of the
                // connection.
                Stand.Until(() => shown.Contains("127.0.0.1:" + port + " +OK"));
                Assert.Equal(3, received);

                da.TcpIp.SendData("127.0.0.1", port, Encoding.ASCII.GetBytes("AT+VER=?\r\n"));
                Assert.Equal("AT+VER=?\r\n", Read(new NetworkStream(far), 10));
                Assert.Equal(10, sent);

                da.Stop(1);
                // Receive returning 0 means the assistant shut the connection down on Stop(1)
                // rather than leaving it open.
                Assert.Equal(0, far.Receive(new byte[1]));   // 对方看到连接关闭
            }
        }

        [Fact]
        public void Udp_ReceivesFromAndSendsToAPeer()
        {
            int port = FreePort();
            var da = Assistant();
            // In mode 2 the assistant binds the given port and sends to whichever peer the caller
            // names.
            da.Start(2, "127.0.0.1", port);
            using (var peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                int peerPort = ((IPEndPoint)peer.Client.LocalEndPoint).Port;
                peer.Send(Encoding.ASCII.GetBytes("ping"), 4, new IPEndPoint(IPAddress.Loopback, port));
                Stand.Until(() => shown.Contains("127.0.0.1:" + peerPort + " ping"));
                Assert.Equal(4, received);

                da.TcpIp.SendData("127.0.0.1", peerPort, Encoding.ASCII.GetBytes("pong!"));
                peer.Client.ReceiveTimeout = 5000;
                IPEndPoint from = null;
                Assert.Equal("pong!", Encoding.ASCII.GetString(peer.Receive(ref from)));
                // The reply's source port is the assistant's bound port, and sent counts the 5
                // bytes of "pong!".
                Assert.Equal(new[] { port, 5 }, new[] { from.Port, sent });
            }
            da.Stop(2);
            // Binding the port again after Stop shows the UDP socket was released; a port still
            // bound would throw here.
            new UdpClient(new IPEndPoint(IPAddress.Any, port)).Close();
        }
    }
}
