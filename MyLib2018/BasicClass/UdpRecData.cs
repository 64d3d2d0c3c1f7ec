/*
 * Gathers UDP chunks into one growing buffer so a message split across datagrams can be handled as
 * a whole. Once more than 1000 ms have passed since the current buffer started, the next chunk
 * begins a fresh buffer.
 */
using System;

namespace MyLib2018.BasicClass
{
    // 定义一个UDP接收缓存数据类，保证数据能够最快速的排序处理
    public class UdpRecData
    {
        private byte[] recBuf = null;
        public byte[] RecBuf
        {
            get
            {
                return recBuf;
            }
        }
        public void SetBufIsNull()
        {
            recBuf = null;
        }
        public void CopyData(byte[] sourceData)
        {
            // startTime is reset only when a new buffer starts, so the timeout counts from the
            // first chunk and not from the latest one.
            if (this.TimeoutFlag)
            {
                recBuf = null;
            }
            if (recBuf == null)
            {
                // The first chunk is kept by reference. For example, a 10-byte chunk and then a
                // 6-byte chunk inside one second give a 16-byte RecBuf.
                recBuf = sourceData;
                this.SetTime();
            }
            else
            {
                byte[] tempData = recBuf;
                recBuf = new byte[tempData.Length + sourceData.Length];
                Array.Copy(tempData, recBuf, tempData.Length);
                Array.Copy(sourceData, 0, recBuf, tempData.Length, sourceData.Length);
            }
        }

        /// <summary>
        /// new DateTime() is year 1, so TimeoutFlag reads true until SetTime is first called.
        /// </summary>
        private DateTime startTime = new DateTime();
        public void SetTime()
        {
            startTime = DateTime.Now;
        }
        public bool TimeoutFlag
        {
            get
            {
                return (DateTime.Now-startTime).TotalMilliseconds>1000;
            }
        }
    }
}
