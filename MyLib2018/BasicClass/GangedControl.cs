using System.IO.Ports;

using System.Windows.Forms;

namespace MyLib2018.BasicClass
{
    /// <summary>
    /// 联动
    /// </summary>
    public class GangedControl
    {
        /// <summary>
        /// 是否显示功能
        /// </summary>
        private bool showFlag = false;
        public bool ShowFlag { get => showFlag; set => showFlag = value; }
        /// <summary>
        /// 联动输出通道
        /// </summary>
        public int OutputCh { get; set; }
        /// <summary>
        /// 联动输出方式
        /// </summary>
        public int Mode { get; set; }
        /// <summary>
        /// Each mode text sits at the position of its Mode value.
        /// </summary>
        public string ModeStr 
        { 
            get 
            {
                string[] str = { "联动控制禁止", "自锁模式", "点动关模式", "点动开模式", "互锁延时模式", "互锁点动模式", "循环模式", "翻转模式" };
                // Only Mode 0 to 7 is valid here; any other value throws IndexOutOfRangeException.
                return str[Mode];
            }
        }
        /// <summary>
        /// 动作持续时间
        /// </summary>
        public int DlyTime { get; set; }
        /// <summary>
        /// 再次执行的等待时间
        /// </summary>
        public int WaitTime { get; set; }
        /// <summary>
        /// 联动输入通道
        /// </summary>
        public int InputCh { get; set; }
    }
}
