/*
 * Backs a serial terminal. It opens a port with full framing settings and a 1 MiB read buffer, and
 * writes text or bytes under a lock while adding to SendCount. A background thread waits for data,
 * then waits until the pending byte count stops changing before reading. Each burst is handed to
 * ReceiveMsgShow as one array, and its length is added to ReceiveCount.
 */
namespace MyLib2018
{
    public class SerialPortDebug
    {
        private object sendLock = new object();
        private System.IO.Ports.SerialPort sp = null;
        private System.Threading.Thread recThread = null;

        public delegate void DataShowDelegate(byte[] bytes);
        public DataShowDelegate ReceiveMsgShow = null;

        private bool autoRefreshState = false;  //自动刷新状态

        /// <summary>
        /// Baud-rate choices as strings, in ascending order from 110 to 2000000.
        /// </summary>
        public static string[] BaudRates = new string[] { "110", "300", "600", "1200", "2400", "4800", "9600", "14400", "19200", "38400", "56000", "57600", "115200", "128000", "256000", "460800", "500000", "512000", "600000", "750000", "921600", "1000000", "1500000", "2000000" };

        /// <summary>
        /// Bytes handed to ReceiveMsgShow since the last ClearReceiveCount; only the receive thread
        /// adds to it.
        /// </summary>
        public int ReceiveCount { set; get; }

        /// <summary>
        /// Bytes written since the last ClearSendCount; added to under sendLock.
        /// </summary>
        public int SendCount { set; get; }

        public SerialPortDebug()
        {
        }

        public SerialPortDebug(string portName, int portBaund, int dataBit, System.IO.Ports.StopBits stopBit, System.IO.Ports.Parity parity)
        {
            SetSerialPortParam(portName, portBaund, dataBit, stopBit, parity);
        }

        //析构
        ~SerialPortDebug()
        {
            Distroy();
        }

        /// <summary>
        /// Only stops the receive thread; the port itself is not closed here.
        /// </summary>
        private void Distroy()
        {
            StopReceiveThread();
        }

        public void ClearReceiveCount()
        {
            ReceiveCount = 0;
        }

        public void ClearSendCount()
        {
            SendCount = 0;
        }

        public void SetSerialPortParam(string portName, int portBaud, int dataBit, System.IO.Ports.StopBits stopBit, System.IO.Ports.Parity parity)
        {
            if (sp != null)
                CloseSerialPort();
            // ReadBufferSize is set here, before Open, because SerialPort rejects changes to it
            // while the port is open.
            sp = new System.IO.Ports.SerialPort(portName, portBaud, parity, dataBit, stopBit);
            sp.ReadBufferSize = 1024 * 1024;
        }

        public bool OpenSerialPort()
        {
            try
            {
                sp.Open();
                StartReceiveThread();
                return true;
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("串口打开失败，请检查是否存在或已被打开！");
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

        /// <summary>
        /// Sets the DTR line; sp must already exist. SetRts below does the same for RTS.
        /// </summary>
        public void SetDtr(bool state)
        {
            sp.DtrEnable = state;
        }

        public void SetRts(bool state)
        {
            sp.RtsEnable = state;
        }

        public bool SendText(string msg)
        {
            if (!sp.IsOpen)
                return false;

            lock (sendLock)
            {
                sp.Write(msg);
                // Counts the bytes produced by the port's own Encoding, so a multi-byte character
                // adds more than one.
                SendCount += sp.Encoding.GetByteCount(msg);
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
                SendCount += bytes.Length;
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
                // The delay falls as the baud rate rises and never drops below 1 ms. At 9600 baud
                // it is 50000/9600 = 5 ms; 115200 gives 0, which is raised to 1.
                int delayMs = 50000 / sp.BaudRate;    //阻塞间隔根据波特率计算出来
                if (delayMs < 1)
                {
                    delayMs = 1;
                }
                try
                {
                    // Waits for the first byte by yielding the CPU instead of sleeping, so data is
                    // noticed with little delay. Errors wait one delay and retry.
                    while (sp.BytesToRead == 0)
                    {
                        System.Threading.Thread.Yield();

                    }
                }
                catch
                {
                    System.Threading.Thread.Sleep(delayMs);
                    continue;
                }

                //加延时让数据收全
                last_len_cnt = 0;
                int n = 0;
                try
                {
                    // Reads only after BytesToRead has stayed the same for two samples in a row;
                    // the count carries over between bursts, as in SerialPortComm.
                    do
                    {
                        last_len = curr_len;
                        curr_len = sp.BytesToRead;
                        System.Threading.Thread.Sleep(delayMs);
                        if (last_len == curr_len)
                        {
                            last_len_cnt++;
                        }
                        else
                        {
                            last_len_cnt = 0;
                        }
                    } while (last_len_cnt < 2);

                    n = sp.BytesToRead;
                }
                catch
                {
                    System.Threading.Thread.Sleep(delayMs);
                    continue;
                }
                byte[] buf = new byte[n];   //new一个刚好收完的缓存(解决ReadBufferSize size不同导致的问题)
                try
                {
                    // Read may return fewer than n bytes, so the array is shrunk to the count
                    // actually read. A failed read drops this round.
                    int nn = sp.Read(buf, 0, n);
                    System.Array.Resize(ref buf, nn);   //只交出实际读到的字节
                }
                catch
                {
                    continue;
                }

                 ReceiveCount += buf.Length;
                 // ReceiveMsgShow is called on this background thread without a null check. It
                 // must be assigned before the port is opened, and any UI work must be marshalled
                 // by the handler.
                 ReceiveMsgShow(buf);
            }
        }
    }
}
