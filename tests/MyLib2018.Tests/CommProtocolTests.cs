/*
 * Round-trips frame structs from CommProtocol through unmanaged memory and checks the bytes each
 * one marshals to: total size, field offsets and the little-endian order of multi-byte fields.
 * ToBytes and FromBytes are the two directions of that copy, and each struct is checked both ways.
 */
using System;
using System.Runtime.InteropServices;
using CommProtocol;
using Xunit;

namespace MyLib2018.Tests
{
    public class CommProtocolTests
    {
        /// <summary>
        /// Copies the struct into a fresh unmanaged block of Marshal.SizeOf bytes and back into an
        /// array, so the array shows the marshalled layout and not the managed one. The finally
        /// frees the block even if StructureToPtr throws.
        /// </summary>
        static byte[] ToBytes<T>(T frame)
        {
            byte[] bytes = new byte[Marshal.SizeOf(typeof(T))];
            IntPtr p = Marshal.AllocHGlobal(bytes.Length);
            try
            {
                Marshal.StructureToPtr(frame, p, false);
                Marshal.Copy(p, bytes, 0, bytes.Length);
            }
            finally { Marshal.FreeHGlobal(p); }
            return bytes;
        }

        static T FromBytes<T>(byte[] bytes)
        {
            // Pins the array so its address stays fixed while PtrToStructure reads it, and frees
            // the handle in every case.
            GCHandle h = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try { return (T)Marshal.PtrToStructure(h.AddrOfPinnedObject(), typeof(T)); }
            finally { h.Free(); }
        }

        static readonly byte[] Pc = { 1, 2, 3, 4, 5, 6 };
        static readonly byte[] Dev = { 0x48, 0xD2, 0x24, 0x02, 0x76, 0xBB };

        [Fact]
        public void FrameStructs_MarshalToAndFromTheirPackedLayout()
        {
            var water = new WaterControlMachineCmd01Ack
            {
                frameHeader = 0x68, protocolVer = 0xFF, computerMacAddr = Pc, machineMacAddr = Dev, machineType = 2,
                sourceMachineNum = 0x1234, CmdFlag = 0x01, dataLen = 0x0010, targetMachineNum = 0xABCD,
                systemTime = 0x11223344, consumptionRecordSerialNumber = 7, heartbeatInterval = 30, heartbeatAckDly = 5, frameTail = 0x16
            };
            byte[] w = ToBytes(water);
            // A total of 37 bytes fits only if the fields have no padding between them. The next
            // assert confirms this: sourceMachineNum 0x1234 starts at the odd offset 15, right
            // after the one-byte machineType, and is stored low byte first as 0x34, 0x12.
            Assert.Equal(37, w.Length);
            Assert.Equal(new byte[] { 0x68, 0xFF, 1, 2, 3, 4, 5, 6, 0x48, 0xD2, 0x24, 0x02, 0x76, 0xBB, 2, 0x34, 0x12, 0x01, 0x10, 0x00, 0xCD, 0xAB, 0x44, 0x33, 0x22, 0x11 }, new ArraySegment<byte>(w, 0, 26));
            Assert.Equal(0x16, w[w.Length - 1]);
            var back = FromBytes<WaterControlMachineCmd01Ack>(w);
            Assert.Equal(new object[] { (ushort)0x1234, 0x11223344u, (ushort)5, Dev }, new object[] { back.sourceMachineNum, back.systemTime, back.heartbeatAckDly, back.machineMacAddr });

            var topUp = new TopUpMachineCmd01 { frameHeader = 0x55, computerMacAddr = Pc, machineMacAddr = Dev, cardNumber = 0x0A0B0C0D, topUpAmount = 12345, frameTail = 0xAA };
            byte[] t = ToBytes(topUp);
            Assert.Equal(57, t.Length);
            // cardNumber 0x0A0B0C0D at offset 32 comes out reversed as 0D 0C 0B 0A, and the tail
            // is the last of the 57 bytes.
            Assert.Equal(new byte[] { 0x0D, 0x0C, 0x0B, 0x0A }, new ArraySegment<byte>(t, 32, 4));
            Assert.Equal(new byte[] { 0x55, 0xAA }, new[] { t[0], t[56] });
            Assert.Equal(12345u, FromBytes<TopUpMachineCmd01>(t).topUpAmount);

            var trans = new TransceiverCmd01Ack { frameHeader = 0x55, computerMacAddr = Pc, machineMacAddr = Dev, heartbeatInterval = 0x0102, frameTail = 0xAA };
            byte[] r = ToBytes(trans);
            Assert.Equal(29, r.Length);
            Assert.Equal(new byte[] { 0x02, 0x01 }, new ArraySegment<byte>(r, 22, 2));
            Assert.Equal((ushort)0x0102, FromBytes<TransceiverCmd01Ack>(r).heartbeatInterval);

            var usb = new USBReaderCmdD3Ack { frameHeader = 0x68, computerMacAddr = Pc, machineMacAddr = Dev, cardSerialNumber = 0xDEADBEEF, dataBlock9ExeStatus = 9, frameTail = 0x16 };
            byte[] u = ToBytes(usb);
            Assert.Equal(46, u.Length);
            // cardSerialNumber 0xDEADBEEF at offset 21 is stored as EF BE AD DE. The last four
            // bytes are 9, two zero bytes and the tail 0x16, so dataBlock9ExeStatus sits three
            // bytes before the end.
            Assert.Equal(new byte[] { 0xEF, 0xBE, 0xAD, 0xDE }, new ArraySegment<byte>(u, 21, 4));
            Assert.Equal(new byte[] { 9, 0, 0, 0x16 }, new ArraySegment<byte>(u, 42, 4));
            Assert.Equal(0xDEADBEEFu, FromBytes<USBReaderCmdD3Ack>(u).cardSerialNumber);
        }
    }
}
