/*
 * Checks the text parsing and display texts of the BasicClass models, two receive buffers and a
 * grid helper. Channel lists are written as dot-separated fields inside "|"-separated items, as in
 * "1.1.100|2.3.5", and the models turn numeric codes into display texts. The last test drives
 * DataGridViewControl on a DataGridView that is never placed on a form.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MyLib2018.BasicClass;
using Xunit;

namespace MyLib2018.Tests
{
    public class ModelTests
    {
        [Fact]
        public void Models_ParseAndRenderTheirTexts()
        {
            // Two items give OutNum 2; each item is channel.mode.delay, so "2.3.5" is channel 2,
            // mode 3 (点动开), delay 5.
            var card = new TimeCard { ChData = "1.1.100|2.3.5" };
            Assert.Equal(2, card.OutNum);
            Assert.Equal(new[] { "1 1 100 吸合", "2 3 5 点动开" }, card.RelayChes.Select(r => r.Ch + " " + r.Mode + " " + r.DlyTime + " " + r.ModeStr));
            Assert.Equal("1.1.100|2.3.5", card.SwitchStr);
            card.ChData = "4.0.100000";   // 重新解析时清掉旧通道
            Assert.Equal("4.0.100000", card.SwitchStr);
            card.ChData = "";   // 没有继电器通道
            // An empty ChData gives no channels and OutNum 0 rather than one empty item.
            Assert.Equal(new[] { 0, 0 }, new[] { card.OutNum, card.RelayChes.Count });

            // Setting ModeStr sets the numeric Mode, here 点动关 to 2.
            var ch = new RelayCh { ModeStr = "点动关", DlyTime = 30 };
            Assert.Equal(2, ch.Mode);
            Assert.Equal("30", ch.DlyTimeStr);
            ch.ModeStr = "未知";
            // Unknown mode text falls back to 断开, and the test then expects DlyTimeStr to read
            // 100000 although DlyTime was 30.
            Assert.Equal("断开", ch.ModeStr);
            Assert.Equal("100000", ch.DlyTimeStr);

            var ifsw = new Ifsw { Week = "1|3|7", Triggers = "1", Sensor = "1.1|2.0" };
            // Weekday codes 1 and 3 map to 一 and 三, and 7 maps to 单次限时 instead of a day.
            Assert.Equal("一 三 单次限时", ifsw.GetWeekStr());
            Assert.Equal("条件都满足启动，有条件不满足停止", ifsw.GetTriggersStr());
            Assert.Equal("输入通道1，有信号；输入通道2，无信号", ifsw.GetSensorStr());
            Assert.Equal("继电器1，吸合；继电器2，点动开，延时5秒", ifsw.GetSwitch("1.1.0|2.3.5"));

            // 0 is 日, 6 is 六 and 8 is 不预约, and every entry is followed by a space, the last one
            // included.
            Assert.Equal("日 六 不预约 ", new SequenceControl { Week = "0|6|8" }.GetWeek);
            Assert.Equal("1.1.5 2.0.3 ", new SequenceControl { Switch = "1.1.5|2.0.3" }.SwitchStr);
            Assert.Equal("互锁延时模式", new GangedControl { Mode = 4 }.ModeStr);
            Assert.Equal("在线", new DisplayDevice { LinkState = 3 }.LinkStateStr);
            Assert.Equal("离线", new DisplayDevice { LinkState = 1 }.LinkStateStr);
            Assert.Equal("1 2 3", new WorkFlow { OnChs = "1|2|3" }.OnChsStr);

            // Both bounds are inclusive: 65535 passes with an upper bound of 65535 and 65536
            // fails. Text containing a letter fails instead of throwing.
            Assert.True(CheckValue.CheckIntStringValue("65535", 1, 65535));
            Assert.False(CheckValue.CheckIntStringValue("65536", 1, 65535));
            Assert.False(CheckValue.CheckIntStringValue("12a", 1, 65535));
        }

        [Fact]
        public void SerialPortRecvBuffer_ReturnsTheBytesUpToTheFlagAcrossTheEndOfTheRing()
        {
            var ring = new SerialPortRecvBuffer();
            // Reading with no data gives null, not an empty array.
            Assert.Null(ring.GetBuffersByFlag(0x0D));   // 空缓冲区
            ring.FillBuffers(new byte[] { 0x41, 0x42, 0x0D, 0x43 });
            Assert.Equal(new byte[] { 0x41, 0x42, 0x0D }, ring.GetBuffersByFlag(0x0D));
            // Three of the first four bytes were taken. 65529 zeros and a flag follow, so the
            // frame is the left-over 0x43, the zeros and 0x0D, 65531 bytes. By now 65534 bytes
            // have been written, so the next fill of 8 reaches past the ring's end.
            ring.FillBuffers(Enumerable.Repeat((byte)0x30, 65529).Concat(new byte[] { 0x0D }).ToArray());
            byte[] second = ring.GetBuffersByFlag(0x0D);   // 上次剩下的0x43 + 65529个0x30 + 标志
            Assert.Equal(65531, second.Length);
            Assert.Equal(new byte[] { 0x43, 0x30 }, second.Take(2));
            // 跨越缓冲区末尾
            ring.FillBuffers(new byte[] { 1, 2, 3, 4, 5, 6, 0x0D, 7 });
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 0x0D }, ring.GetBuffersByFlag(0x0D));
            Assert.Null(ring.GetBuffersByFlag(0x0D));   // 还没有标志：丢掉未完的7
            // After the dropped byte, the next frame starts cleanly with its own first byte.
            ring.FillBuffers(new byte[] { 0x52, 0x4F, 0x52, 0x0D });
            Assert.Equal(new byte[] { 0x52, 0x4F, 0x52, 0x0D }, ring.GetBuffersByFlag(0x0D));
        }

        [Fact]
        public void UdpRecData_JoinsFragmentsAndStartsOverAfterOneSecond()
        {
            var rec = new UdpRecData();
            rec.CopyData(new byte[] { 1, 2 });
            rec.CopyData(new byte[] { 3 });
            // Fragments arriving close together are appended in order.
            Assert.Equal(new byte[] { 1, 2, 3 }, rec.RecBuf);
            // After more than a second without data the next fragment starts a new buffer, and
            // SetBufIsNull starts one at once.
            Thread.Sleep(1100);
            rec.CopyData(new byte[] { 4 });
            Assert.Equal(new byte[] { 4 }, rec.RecBuf);
            rec.SetBufIsNull();
            rec.CopyData(new byte[] { 5 });
            Assert.Equal(new byte[] { 5 }, rec.RecBuf);
        }

        [Fact]
        public void DataGridViewControl_AddsARowAndUpdatesTheRowWhoseKeyMatches()
        {
            using (var dgv = new DataGridView { AllowUserToAddRows = false })
            {
                dgv.Columns.Add("MAC", "MAC");
                dgv.Columns.Add("Name", "Name");
                // cols names the columns the control works with, and Update2Dgv fills one row from
                // one item.
                var ctl = new DataGridViewControl<CDeviceInfo>(dgv);
                ctl.cols.AddRange(new[] { "MAC", "Name" });
                ctl.Update2Dgv = (info, row) =>
                {
                    dgv.Rows[row].Cells["MAC"].Value = info.MAC;
                    dgv.Rows[row].Cells["Name"].Value = info.DeviceName;
                };
                ctl.Add2Dgv(new CDeviceInfo { MAC = "A", DeviceName = "one" });
                // Show2DgvDeviceList looks for a row whose key matches. No row has "B", so a row
                // is added. "A" exists, so row 0 is rewritten in place, leaving two rows.
                ctl.Show2DgvDeviceList(new CDeviceInfo { MAC = "B", DeviceName = "two" }, "B");
                ctl.Show2DgvDeviceList(new CDeviceInfo { MAC = "A", DeviceName = "uno" }, "A");
                Assert.Equal(new[] { "A uno", "B two" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + " " + r.Cells[1].Value));
            }
        }
    }
}
