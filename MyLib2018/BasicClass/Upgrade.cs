/*
 * Reads a firmware file and splits it into 40-byte frames. Each frame is wrapped in an "AT+PRO="
 * command. Each GetUpgradeCmd call first lowers FrameNum and then calls GetData, which finds the
 * frame's offset from TotalFrameNum minus FrameNum. FirstFrame, FrameNum and EndFlag carry the
 * progress from one call to the next.
 */
using System;
using System.Text;
using System.IO;

namespace MyLib2018.BasicClass
{
    public class Upgrade
    {
        public const int DATA_BYTE = 40; //升级数据长度
        public const int MaxReSendNum = 120;    //定义最大重发次数 注意：20ms一次
        int totalFrameNum = 0;  //总共帧数
        public int TotalFrameNum
        {
            get { return totalFrameNum; }
            set { totalFrameNum = value; }
        }

        int frameNum = 0;   //当前帧数
        public int FrameNum
        {
            get { return frameNum; }
            set { frameNum = value; }
        }

        int lastFrameLen = 0; //最后长度
        public int LastFrameLen
        {
            get { return lastFrameLen; }
            set { lastFrameLen = value; }
        }

        public int ReSendNum = 0;   //当前已发次数
        public bool FirstFrame = true;  //首帧标志
        public bool EndFlag = false;   //结束标志
        private byte[] binData = null;  //升级文件数据

        //构造函数
        public Upgrade(string filePath)
        {
            binData = File.ReadAllBytes(filePath);
            //总共帧数
            TotalFrameNum = (binData.Length / Upgrade.DATA_BYTE) + ((binData.Length % Upgrade.DATA_BYTE) > 0 ? 1 : 0);
            //当前帧数
            FrameNum = TotalFrameNum;
            //最后一帧长度
            LastFrameLen = binData.Length % Upgrade.DATA_BYTE;
            // A file that is an exact multiple of 40 bytes ends with a full 40-byte frame, not an
            // empty one.
            if (LastFrameLen == 0)
                LastFrameLen = Upgrade.DATA_BYTE;

            FirstFrame = true;
            EndFlag = false;
        }

        public byte[] GetData()
        {
            byte[] buff = null;
            // With 100 bytes, the calls see FrameNum 2, 1 and then 0. The offsets are 0, 40 and
            // 80, and the last frame copies only its 20 bytes.
            if (FrameNum > 0)
            {
                buff = new byte[Upgrade.DATA_BYTE];
                Array.Copy(binData,(TotalFrameNum-FrameNum-1)*Upgrade.DATA_BYTE, buff,0, Upgrade.DATA_BYTE);
            }
            else    //最后一帧
            {
                buff = new byte[LastFrameLen];
                Array.Copy(binData, (TotalFrameNum - FrameNum - 1) * Upgrade.DATA_BYTE, buff, 0, LastFrameLen);
            }
            return buff;
        }

        //获取升级命令
        public byte[] GetUpgradeCmd()
        {
            string cmdHead = "AT+PRO=";
            byte[] firstFlag = new byte[]{1};
            //首帧标志
            if (FirstFrame)
            {
                firstFlag[0] = 0x01;
            }
            else    //其它
            {
                firstFlag[0] = 0x00;
            }
            // Only the first command after construction carries flag 1.
            FirstFrame = false;

            //剩余帧数
            FrameNum--;

            //字节数
            byte[] frameByte = new byte[1];
            // Once this reaches 0 and sets EndFlag, stop calling. Another call would make FrameNum
            // negative and put the copy offset past the file data.
            if (FrameNum == 0)
            {
                EndFlag = true;
                frameByte[0] = (byte)(this.LastFrameLen);
            }
            else
            {
                frameByte[0] = (byte)(Upgrade.DATA_BYTE);
            }

            //发送命令
            byte[] head = Encoding.ASCII.GetBytes(cmdHead);
            byte[] data = this.GetData();
            // The layout is 7 ASCII header bytes, then a first-frame flag, then the remaining
            // frame count as 2 big-endian bytes. After that come a data-length byte, the data, and
            // CR LF.
            byte[] cmdBuf = new byte[cmdHead.Length +1+2+1+data.Length+2];
            Array.Copy(head, cmdBuf, head.Length);
            cmdBuf[head.Length] = firstFlag[0];
            cmdBuf[head.Length + 1] = (byte)(FrameNum >> 8);
            cmdBuf[head.Length + 2] = (byte)(FrameNum);
            cmdBuf[head.Length + 3] = frameByte[0];
            Array.Copy(data, 0, cmdBuf, head.Length + 4, data.Length);

            //回车和换行
            cmdBuf[cmdBuf.Length-2] = 0x0D;
            cmdBuf[cmdBuf.Length - 1] = 0x0A;
        
            //返回
            return cmdBuf;
        }
    }
}
