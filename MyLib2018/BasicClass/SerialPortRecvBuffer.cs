using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace MyLib2018.BasicClass
{
    /// <summary>
    /// Ring buffer of received bytes in which 0xFF marks a cleared slot.
    /// </summary>
    public class SerialPortRecvBuffer
    {
        /// <summary>
        /// Must stay 65536, because the UInt16 indices wrap from 65535 to 0 exactly at the buffer
        /// end.
        /// </summary>
        private const int bufferMaxNum = 65536;
        private UInt16 readIndex = 0;
        private UInt16 writeIndex = 0;
        private byte[] buffer = new byte[bufferMaxNum];

        public SerialPortRecvBuffer()
        {
            ClearBuffer(0, bufferMaxNum);
        }
        public void FillBuffers(byte[] recBuf)
        {
            for (int i = 0; i < recBuf.Length; i++)
                buffer[writeIndex++] = recBuf[i];
        }

        /// <summary>
        /// Returns the bytes from readIndex through the first flag byte inclusive, clears them to
        /// 0xFF and moves readIndex past them. If the scan reaches writeIndex first, the whole
        /// buffer is cleared and null is returned.
        /// </summary>
        public byte[] GetBuffersByFlag(byte flag)
        {
            int validInIndex = GetValidIndex();
            int index = 0;
            int rIndex = 0;
            // validInIndex can exceed 65535 for wrapped data, and the modulo maps it back. For
            // example, readIndex 65530 with writeIndex 4 scans up to 65540.
            for (rIndex = readIndex; rIndex <= validInIndex; rIndex++)
            {
                index = rIndex % bufferMaxNum;
                if (buffer[index] == flag)
                {
                    break;
                }
                if(index == writeIndex)
                {
                    readIndex = writeIndex;
                    ClearBuffer(0, bufferMaxNum);
                    return null;
                }
            }

            int len = rIndex - readIndex + 1;
            byte[] recBuf = new byte[len];
            if (rIndex < bufferMaxNum)
            {
                Array.Copy(buffer, readIndex, recBuf, 0, len);
                ClearBuffer(readIndex, rIndex + 1);
            }
            else
            {
                // A wrapped frame is copied in two pieces. For example, readIndex 65534 with
                // rIndex 65537 takes 2 bytes from the end and 2 from the start.
                Array.Copy(buffer, readIndex, recBuf, 0, bufferMaxNum - readIndex);
                Array.Copy(buffer, 0, recBuf, bufferMaxNum - readIndex,(rIndex - bufferMaxNum + 1));
                ClearBuffer(readIndex, bufferMaxNum);
                ClearBuffer(0, rIndex % bufferMaxNum + 1);
            }
            readIndex = (UInt16)((rIndex + 1) % bufferMaxNum);
            return recBuf;
        }

        public void ClearBuffer(int startIndex,int endIndex)
        {
            for (int i = startIndex; i < endIndex; i++)
                buffer[i] = 0xFF;
        }

        public bool WriteIndexEqualReadIndex()
        {
            // Equal indices mean empty only if the slot at readIndex is still cleared.
            return writeIndex == readIndex && buffer[readIndex] == 0xFF;
        }
        public int GetValidIndex()
        {
            if (WriteIndexEqualReadIndex())
                return writeIndex;
            if (readIndex < writeIndex)
                return writeIndex;
            else
                return bufferMaxNum + writeIndex;
        }
    }
}
