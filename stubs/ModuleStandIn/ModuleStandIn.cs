// 模块替身（stand-in）：不是模块，也不是模块固件的重写。
// 它只按 MyLib2018 的调用方发送和解析的方式应答 AT 协议，让库的代码在本机上跑起来：
// UDP（默认 127.0.0.1:5000）帧 "<MAC>,<主机MAC>,命令\r\n"，应答 "<本机MAC>,<主机MAC>,应答\r\n"；
// "BradaTra"+AES-ECB(零填充) 的加密帧按 AESKEY 设置应答加密帧；AT+PROST / AT+PRO= 收集升级镜像。
// 串口（--serial）上同样应答 AT 指令，应答一行、以 CR LF 结束。
// 设置值表的初值来自旁边的文本文件（一行一个：名称=值）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.IO.Ports;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace ModuleStandIn
{
    public class Module : IDisposable
    {
        public Dictionary<string, string> Values = new Dictionary<string, string>();
        public string Key = "0000000000000000";
        public string ImagePath = null;
        public List<byte> Image = new List<byte>();
        public bool Boot = false;

        private UdpClient udp = null;
        private Thread udpThread = null;
        private SerialPort serial = null;
        private int lastFramesLeft = -1;

        public Module(string valuesFile)
        {
            foreach (string line in File.ReadAllLines(valuesFile, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                    Values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        public string Mac { get { return Values["MAC"]; } }

        // 加密：AESKEY 设置的第一个字符为1
        public bool Encrypted { get { return Values.ContainsKey("AESKEY") && Values["AESKEY"].StartsWith("1"); } }

        public void StartUdp(string ip, int port)
        {
            udp = new UdpClient(new IPEndPoint(IPAddress.Parse(ip), port));
            udpThread = new Thread(UdpThread);
            udpThread.IsBackground = true;
            udpThread.Start();
        }

        public void StartSerial(string portName)
        {
            serial = new SerialPort(portName, 115200) { NewLine = "\r\n", ReadTimeout = 500 };
            serial.Open();
            Thread serialThread = new Thread(SerialThread);
            serialThread.IsBackground = true;
            serialThread.Start();
        }

        public void Dispose()
        {
            if (udp != null)
                udp.Close();
            if (serial != null)
                serial.Close();
        }

        private void SerialThread()
        {
            while (true)
            {
                string cmd;
                try
                {
                    cmd = serial.ReadLine();
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch
                {
                    return;
                }
                string reply = Command(cmd.TrimEnd('\r'));
                Console.WriteLine(cmd + " -> " + reply);
                serial.Write(reply + "\r\n");
            }
        }

        private void UdpThread()
        {
            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] buf;
                try
                {
                    buf = udp.Receive(ref from);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    if (udp.Client == null)
                        return;
                    continue;
                }
                bool encrypted = buf.Length > 8 && Encoding.ASCII.GetString(buf, 0, 8) == "BradaTra";
                // 只应答 AESKEY 所设的那一种帧
                if (encrypted != Encrypted)
                    continue;
                byte[] frame = encrypted ? Aes(buf.Skip(8).ToArray(), false) : buf;
                byte[] reply = Answer(frame);
                if (reply == null)
                    continue;
                if (encrypted)
                    reply = Aes(reply, true);
                udp.Send(reply, reply.Length, from);
            }
        }

        // 处理一帧 "<MAC>,<主机MAC>,命令"，返回应答帧；不是发给本机的帧返回 null
        public byte[] Answer(byte[] frame)
        {
            string text = Encoding.Default.GetString(frame).TrimEnd('\0');
            int hostEnd = text.IndexOf(">,", 20);
            if (!text.StartsWith("<") || text.IndexOf(">,<") != 18 || hostEnd < 0)
                return null;
            string dest = text.Substring(1, 17);
            if (dest != "00:00:00:00:00:00" && dest != Mac)
                return null;
            string host = text.Substring(20, hostEnd - 19);
            string cmd = text.Substring(hostEnd + 2).TrimEnd('\r', '\n');
            string reply;
            if (cmd.StartsWith("AT+PRO="))
            {
                reply = Program(frame, hostEnd + 2 + 7);
                cmd = "AT+PRO=...";
            }
            else
                reply = Command(cmd);
            Console.WriteLine(cmd + " -> " + reply);
            return Encoding.Default.GetBytes("<" + Mac + ">," + host + "," + reply + "\r\n");
        }

        // AT 指令：AT / AT+PROST / AT+名称=? / AT+名称=参数? / AT+KPPARAM0=? / AT+名称=值
        public string Command(string cmd)
        {
            lock (Values)
            {
                if (cmd == "AT")
                    return "OK";
                if (cmd == "AT+PROST")
                {
                    Boot = true;
                    return "OK";
                }
                // 组网的各通道参数：每个 KPPARAMn 一行
                if (cmd == "AT+KPPARAM0=?")
                    return string.Join("\r\n", Values.Keys.Where(k => k.StartsWith("KPPARAM")).Select(k => "+" + k + ":" + Values[k]));
                int eq = cmd.IndexOf('=');
                if (!cmd.StartsWith("AT+") || eq < 0)
                    return "ERROR";
                string name = cmd.Substring(3, eq - 3);
                string val = cmd.Substring(eq + 1);
                if (!Values.ContainsKey(name))
                    return "ERROR";
                if (val.EndsWith("?"))
                    return "+" + name + ":" + (name == "VER" && Boot ? "BOOT" : Values[name]);
                Values[name] = val;
                return "OK";
            }
        }

        // 升级帧：AT+PRO=<首帧标志><剩余帧数(2字节)><长度><数据>\r\n
        private string Program(byte[] frame, int at)
        {
            if (!Boot || frame.Length < at + 4 || frame.Length < at + 4 + frame[at + 3])
                return "ERROR";
            int framesLeft = (frame[at + 1] << 8) | frame[at + 2];
            if (frame[at] == 1)
            {
                Image.Clear();
                lastFramesLeft = -1;
            }
            // 重发的同一帧只收一次
            if (framesLeft != lastFramesLeft)
                Image.AddRange(frame.Skip(at + 4).Take(frame[at + 3]));
            lastFramesLeft = framesLeft;
            if (framesLeft == 0)
            {
                if (ImagePath != null)
                    File.WriteAllBytes(ImagePath, Image.ToArray());
                Boot = false;
            }
            return "OK";
        }

        private byte[] Aes(byte[] data, bool encrypt)
        {
            using (RijndaelManaged rm = new RijndaelManaged { Key = Encoding.UTF8.GetBytes(Key), Mode = CipherMode.ECB, Padding = PaddingMode.Zeros })
            {
                ICryptoTransform t = encrypt ? rm.CreateEncryptor() : rm.CreateDecryptor();
                return t.TransformFinalBlock(data, 0, data.Length);
            }
        }

        // mono ModuleStandIn.exe [--ip 127.0.0.1] [--port 5000] [--values module.txt] [--key 0000000000000000] [--image upgrade.bin]
        // mono ModuleStandIn.exe --serial /dev/pts/N [--values module.txt]
        public static void Main(string[] args)
        {
            Dictionary<string, string> opt = new Dictionary<string, string>
            {
                { "--ip", "127.0.0.1" }, { "--port", "5000" },
                { "--values", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "module.txt") },
                { "--key", "0000000000000000" }, { "--image", null }, { "--serial", null }
            };
            for (int i = 0; i + 1 < args.Length; i += 2)
                opt[args[i]] = args[i + 1];
            Module module = new Module(opt["--values"]) { Key = opt["--key"], ImagePath = opt["--image"] };
            if (opt["--serial"] != null)
                module.StartSerial(opt["--serial"]);
            else
                module.StartUdp(opt["--ip"], Convert.ToInt32(opt["--port"]));
            Console.WriteLine("模块替身 " + module.Mac + " 在 " + (opt["--serial"] ?? "UDP " + opt["--ip"] + ":" + opt["--port"]) + "，Ctrl+C 结束");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
