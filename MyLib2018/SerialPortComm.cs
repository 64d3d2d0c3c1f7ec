/*
 * Drives an AT-command device over a serial port. OpenSerialPort opens the port made by
 * SetSerialPortParam and starts a background receive thread. SetParam and GetParam record the
 * expected reply state in proIf.ProceState and a pending AtCmd before sending. The receive thread
 * calls ReceiveTimeout while idle, reads a burst once its length stops growing, clears the pending
 * command and passes the bytes to DataProcessing. That method routes each reply by its state and
 * hands parsed values to the UI delegates; a successful set triggers a read-back, and a successful
 * read can start a thread that queries link status about once a second.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using MyLib2018;
using MyLib2018.BasicClass;
using MyLib2018.Protocol;
using MyLib2018.Protocol.Enum;
using MyLib2018.Protocol.Class;
using System.Windows.Forms;

namespace MyLib2018
{
    public class SerialPortComm
    {
        /// <summary>
        /// Serializes port writes, which can come from callers, from the receive thread after a set
        /// reply, and from the link-status thread.
        /// </summary>
        private object sendLock = new object();
        private System.IO.Ports.SerialPort sp = null;
        private System.Threading.Thread recThread = null;
        private SerialPortRecvBuffer recvLoopBuffer = new SerialPortRecvBuffer();

        /// <summary>
        /// Copy of GetAutoRefreshState's answer, taken after each successful IOT parameter read.
        /// </summary>
        private bool autoRefreshState = false;   //自动刷新状态 

        /// <summary>
        /// Carries the reply state that SetParam and GetParam write and DataProcessing switches on.
        /// </summary>
        public ProtocolInterface proIf = new AtProtocol();
        //代理（委托）
        public delegate string SetGetDelegate(string val=null);
        public delegate bool GetStateDelegate();
        public delegate void ControllerVisbleDelegate(bool flag);
        public delegate void ShowMsgDelegate(string msg);

        //订阅代理
        public SetGetDelegate SetGetIotParam = null;
        public SetGetDelegate SetGetLinkStat = null;
        public GetStateDelegate GetAutoRefreshState = null;
        public ControllerVisbleDelegate ControllerVisble = null;
        public ShowMsgDelegate ShowMsg = null;

        /// <summary>
        /// The command awaiting a reply. ReceiveTimeout reports it once its TimeoutFlag is set, and
        /// the receive thread clears it whenever data arrives, so a timeout is not reported for a
        /// command that was answered.
        /// </summary>
        public AtCmd atCmd = null;

        public SerialPortComm()
        {
        }

        public SerialPortComm(string portName, int portBaud)
        {
            SetSerialPortParam(portName, portBaud);
        }

        //析构
        ~SerialPortComm()
        {
            Distroy();
        }

        public void SetSerialPortParam(string portName, int portBaud)
        {
            // Closes any earlier port, which also stops its receive thread, before replacing it.
            // The new port keeps SerialPort's default data bits, parity and stop bits.
            if (sp != null)
                CloseSerialPort();
            sp = new System.IO.Ports.SerialPort(portName, portBaud);
        }

        public bool OpenSerialPort()
        {
            // Any failure shows a message box and returns false, including a call made before
            // SetSerialPortParam. The receive thread is started only after Open succeeds.
            try
            {
                sp.Open();
                StartReceiveThread();
                return true;
            }
            catch
            {
                MessageBox.Show("串口打开失败，请检查是否存在或已被打开！");
                return false;
            }
        }

        public bool GetIsOpen()
        {
            if (sp == null)
                return false;
            return sp.IsOpen;
        }

        public bool CloseSerialPort()
        {
            try
            {
                // The receive thread is stopped after the port closes. Any exception makes the
                // method return false.
                if (sp.IsOpen)
                    sp.Close();
                StopReceiveThread();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool SendText(string msg)
        {
            // Returns false without writing when the port is closed; sp must already have been
            // created.
            if (!sp.IsOpen)
                return false;

            lock (sendLock)
            {
                sp.Write(msg);
            }
            return true;
        }

        public bool SendByte(byte[] bytes)
        {
            if (!sp.IsOpen)
                return false;
            
            lock (sendLock)
            {
                sp.Write(bytes, 0, bytes.Length);
            }
            return true;
        }

        public void StartReceiveThread()
        {
            recThread = new System.Threading.Thread(ReceiveThread);
            recThread.IsBackground = true;
            recThread.Start();
        }

        public void StopReceiveThread()
        {
            if (recThread == null)
                return;
            
            recThread.Abort();
            recThread = null;
        }

        public void ReceiveThread()
        {
            int last_len = 0;
            int curr_len = 0;
            int last_len_cnt = 0;
            while (true)
            {
                // The poll interval falls as the baud rate rises and is clamped to at least 20 ms.
                // At 1200 baud it is 50000/1200 = 41 ms; 9600 gives 5 and 115200 gives 0, and both
                // are raised to 20.
                int delayMs = 50000 / sp.BaudRate;    //阻塞间隔根据波特率计算出来
                if (delayMs < 20)
                {
                    delayMs = 20;
                }
                try
                {                    
                    // While idle, each poll also lets ReceiveTimeout report a pending command. An
                    // exception here, such as the port closing, is absorbed by waiting 30 ms and
                    // starting over.
                    while (sp.BytesToRead == 0)
                    {
                        System.Threading.Thread.Sleep(delayMs);
                        ReceiveTimeout();
                    }
                }
                catch
                {
                    System.Threading.Thread.Sleep(30);
                    continue;
                }

                //加延时让数据收全
                last_len_cnt = 0;
                byte[] buf = null;
                try
                {
                    // Waits until BytesToRead stays the same over two samples in a row, so a reply
                    // that arrives in pieces is read as one burst. Starting from curr_len 0,
                    // samples of 10, 25, 25 and 25 reset the count, reset it, then count 1 and 2
                    // and stop. curr_len carries over from the previous burst.
                    do
                    {
                        last_len = curr_len;
                        curr_len = sp.BytesToRead;
                        System.Threading.Thread.Sleep(delayMs);
                        if (last_len == curr_len)
                        {
                            last_len_cnt++;
                        } else {
                            last_len_cnt = 0;
                        }
                    } while (last_len_cnt < 2);

                    int n = sp.BytesToRead;
                    buf = new byte[n];   //new一个刚好收完的缓存(解决ReadBufferSize size不同导致的问题)
                    sp.Read(buf, 0, n);
                }
                catch
                {
                    System.Threading.Thread.Sleep(30);
                    continue;
                }
                // Clearing the pending command before handling the reply makes ReceiveTimeout
                // ignore it. A handler that sends a new command sets a fresh one.
                atCmd = null;
                DataProcessing(buf);
            }
        }

        private void DataProcessing(byte[] recBuf)
        {
            // The bytes are decoded as ASCII. Text with more than one '\n' is handled as a single
            // string. Otherwise it is split on '\n', so "+IOTPARAM:1\r\n" becomes "+IOTPARAM:1\r"
            // plus an empty piece that is skipped.
            string parseStr = Encoding.ASCII.GetString(recBuf);
            string[] strArr = null;

            char targetChar = '\n';
            int count = parseStr.Where(c => (c == targetChar)).Count();
            if (count > 1)
            {
                strArr = new string[1];
                strArr[0] = parseStr;
            }
            else
            {
                strArr = parseStr.Split('\n');
            }
            foreach (string str in strArr)
            {
                if (str == "")
                    continue;
                // Puts back the '\n' removed by Split (an unsplit string gets an extra one), which
                // DataParsing uses to find where the value ends.
                string atCmdStr = str + "\n";
                // ProceState is read for each piece, so a GetParam issued while handling one piece
                // changes how later pieces are handled.
                switch ((EAtProceState)proIf.ProceState)
                {
                    case EAtProceState.AtAck:
                        break;
                    case EAtProceState.SetIotParamAck:
                        // A reply containing OK immediately reads the parameters back. Any other
                        // reply shows the failure and drops the rest of the text.
                        if (atCmdStr.Contains("OK"))
                        {
                            GetParam("IOTPARAM", EAtProceState.GetIotParamAck);
                        }
                        else
                        {
                            ShowMsg?.Invoke("设置IOT参数失败！");
                            return;
                        }
                        break;
                    case EAtProceState.GetIotParamAck:
                        // A matching reply goes to SetGetIotParam. GetAutoRefreshState must be
                        // assigned, because its answer decides whether link status is polled.
                        if (atCmdStr.Contains("IOTPARAM"))
                        {
                            DataParsing(atCmdStr, SetGetIotParam);
                            autoRefreshState = GetAutoRefreshState();  //获取自动刷新状态
                            if (autoRefreshState)
                            {
                                StartAutoReadLinkStatThread();
                            }
                        }
                        else
                        {
                            ShowMsg?.Invoke("获取IOT参数失败！");
                            return;
                        }
                        break;
                    case EAtProceState.IotLinkStatAck:
                        if (atCmdStr.Contains("IOTLINKSTAT"))
                        {
                            DataParsing(atCmdStr, SetGetLinkStat);
                            //回调通知主界面
                        }
                        else
                        {
                            ShowMsg?.Invoke("获取连接状态失败！");
                            return;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        //获取链接状态
        private int queryLinkState = 0;

        /// <summary>
        /// queryLinkState is the run flag of AutoReadLinkStatThread: 1 keeps it looping, and 0
        /// makes it exit at its next 100 ms check.
        /// </summary>
        public void SetQueryLinkState(int stateVal)
        {
            queryLinkState = stateVal;
        }

        private Thread autoReadLinkStatThread = null;
        /// <summary>
        /// Any earlier poller is stopped first so that only one runs. The flag is set to 1 before
        /// the thread starts, so the loop does not exit at once.
        /// </summary>
        private void StartAutoReadLinkStatThread()
        {
            StopAutoReadLinkStatThread();
            SetQueryLinkState(1);
            autoReadLinkStatThread = new Thread(AutoReadLinkStatThread);
            autoReadLinkStatThread.IsBackground = true;
            autoReadLinkStatThread.Start();
        }

        public void StopAutoReadLinkStatThread()
        {
            // The flag is cleared first, so the loop can end on its own even when the thread
            // reference is already null.
            SetQueryLinkState(0);
            if (autoReadLinkStatThread == null)
                return;
            autoReadLinkStatThread.Abort();
            autoReadLinkStatThread = null;
        }

        /// <summary>
        /// Runs on the poller's own thread as it exits. It hides the related controls through
        /// ControllerVisble and drops the thread reference without aborting the thread.
        /// </summary>
        private void ExitAutoReadLinkStatThread()
        {
            ControllerVisble?.Invoke(false);
            if (autoReadLinkStatThread == null)
                return;
            autoReadLinkStatThread = null;
        }

        private void AutoReadLinkStatThread()
        {
            int queryCnt = 0;
            int tickCnt = 0;
            // After an initial 2 s pause, the loop ticks every 100 ms and sends an IOTLINKSTAT
            // query on every tenth tick, about once a second. When the 31st query falls due, the
            // flag is cleared instead, so at most 30 queries are sent.
            Thread.Sleep(2000);
            while (queryLinkState == 1)
            {
                System.Threading.Thread.Sleep(100);     //100ms查一次
                tickCnt++;
                if (tickCnt < 10)                       //没到1s不查询
                    continue;
                tickCnt = 0;
                queryCnt++;
                if (queryCnt > 30)        //30次超时(30s后不查询)
                {
                    SetQueryLinkState(0);
                }
                else
                    GetParam("IOTLINKSTAT", EAtProceState.IotLinkStatAck);
            }
            ExitAutoReadLinkStatThread();
        }

        /// <summary>
        /// cmdStr must contain a ':'. For example, "+IOTPARAM:1,k,s,n\r\n" splits into "+IOTPARAM"
        /// and "1,k,s,n\r\n", and the text before the first "\r\n" (or '\n'), "1,k,s,n", goes to
        /// the delegate.
        /// </summary>
        private void DataParsing(string cmdStr, SetGetDelegate sg)
        {
            //+IOTPARAM:<IOT使能状态>[,<产品key>,<产品secret>,< 设备名称>]
            string[] stmp = cmdStr.Split(new char[] { ':' });
            if (stmp[1].Contains("\r\n"))
            {
                sg(stmp[1].Substring(0, stmp[1].IndexOf("\r\n")));
            }
            else if(stmp[1].Contains("\n"))
            {
                sg(stmp[1].Substring(0, stmp[1].IndexOf('\n')));
            }
        }

        /// <summary>
        /// Called from the receive thread's idle loop. It shows one message matching the type of a
        /// timed-out command, then clears atCmd so the message is not repeated.
        /// </summary>
        public void ReceiveTimeout()
        {
            if (atCmd == null)
                return;
            if (!atCmd.TimeoutFlag)
                return;
            switch (atCmd.eAtProce)
            {
                case EAtProceState.AtAck:
                    ShowMsg?.Invoke("AT响应超时，请检测模块是否支持AT指令！");
                    break;
                case EAtProceState.GetIotParamAck:
                    ShowMsg?.Invoke("读取IOT参数响应超时！");
                    break;
                case EAtProceState.SetIotParamAck:
                    ShowMsg?.Invoke("设置IOT参数响应超时！");
                    break;
                case EAtProceState.IotLinkStatAck:
                    ShowMsg?.Invoke("读取连接状态响应超时！");
                    break;
                default:
                    break;
            }
            atCmd = null;
        }

        /// <summary>
        /// Closing already stops the receive thread, so the second stop finds the reference null
        /// and returns.
        /// </summary>
        public void Distroy()
        {
            CloseSerialPort();
            StopReceiveThread();
        }

        /// <summary>
        /// Sets atCmd and ProceState before sending, so the reply is routed to the right case. For
        /// example, with sg returning "1,k,s,n", SetParam("IOTPARAM", sg, SetIotParamAck) sends
        /// "AT+IOTPARAM=1,k,s,n\r\n". A null sg sends an empty value.
        /// </summary>
        public void SetParam(string cmd, SetGetDelegate sg, EAtProceState eAtProce)
        {
            atCmd = new AtCmd();
            atCmd.eAtProce = eAtProce;
            proIf.ProceState = (int)eAtProce;
            string atCmdStr = "AT+" + cmd + "=" + (sg != null ? sg() : null) + "\r\n";
            SendText(atCmdStr);
        }

        /// <summary>
        /// Sends the query form: GetParam("IOTLINKSTAT", IotLinkStatAck) sends
        /// "AT+IOTLINKSTAT=?\r\n". When the port is closed, SendText writes nothing, but atCmd and
        /// ProceState are still set.
        /// </summary>
        public void GetParam(string cmd, EAtProceState eAtProce)
        {
            atCmd = new AtCmd();
            atCmd.eAtProce = eAtProce;
            proIf.ProceState = (int)eAtProce;
            string atCmdStr = "AT+" + cmd + "=?" + "\r\n";
            SendText(atCmdStr);
        }
    }
}
