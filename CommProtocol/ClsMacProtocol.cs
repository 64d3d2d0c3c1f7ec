/*
 * Declares the byte-exact layout of the 0xD3 reply frame: card status, card serial and nine
 * block/status byte pairs, placed between a 20-byte header and a 3-byte trailer. Sequential layout
 * with Pack=1 makes field order and size match the wire bytes, so Marshal can map the struct to or
 * from a 46-byte buffer.
 */
using System.Runtime.InteropServices;

namespace CommProtocol
{
    // use data struct(0xD3)
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    public struct USBReaderCmdD3Ack
    {
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        /// <summary>
        /// Sits at offset 15 (1+1+6+6+1). Pack=1 keeps it there rather than padding to 16, which
        /// keeps every later field on its wire position.
        /// </summary>
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        public byte cardStatus;//卡片状态
        public uint cardSerialNumber;//卡片序列号
        public byte dataBlock1;
        public byte dataBlock1ExeStatus;
        public byte dataBlock2;
        public byte dataBlock2ExeStatus;
        public byte dataBlock3;
        public byte dataBlock3ExeStatus;
        public byte dataBlock4;
        public byte dataBlock4ExeStatus;
        public byte dataBlock5;
        public byte dataBlock5ExeStatus;
        public byte dataBlock6;
        public byte dataBlock6ExeStatus;
        public byte dataBlock7;
        public byte dataBlock7ExeStatus;
        public byte dataBlock8;
        public byte dataBlock8ExeStatus;
        public byte dataBlock9;
        public byte dataBlock9ExeStatus;
        public byte addCRC;
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
}
