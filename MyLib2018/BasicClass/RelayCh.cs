/*
 * Holds one timed-executor relay output: its channel, action mode and pulse delay, with ModeStr
 * converting between the numeric mode and its Chinese label in both directions.
 */
namespace MyLib2018.BasicClass
{
    /// <summary>
    /// 定时执行器继电器信息类
    /// </summary>
    public class RelayCh
    {
        private bool enabled = false;
        private int ch = 0;
        private int mode = 0;
        /// <summary>
        /// Starts at 100000, the same value DlyTimeStr reports for the non-pulse modes.
        /// </summary>
        private int dlyTime = 100000;
        public bool Enabled { get => enabled; set => enabled = value; }
        /// <summary>
        /// 继电器通道
        /// </summary>
        public int Ch { get => ch; set => ch = value; }
        /// <summary>
        /// 继电器动作模式
        /// </summary>
        public int Mode { get => mode; set => mode = value; }
        /// <summary>
        /// Modes 0 to 3 are 断开, 吸合, 点动关 and 点动开; the getter maps unknown numbers, and the setter
        /// maps unknown labels, to mode 0.
        /// </summary>
        public string ModeStr
        {
            get
            {
                switch (mode)
                {
                    case 0:
                        return "断开";
                    case 1:
                        return "吸合";
                    case 2:
                        return "点动关";
                    case 3:
                        return "点动开";
                    default:
                        return "断开";
                }
            }
            set
            {
                switch (value)
                {
                    case "断开":
                        mode = 0;
                        break;
                    case "吸合":
                        mode = 1;
                        break;
                    case "点动关":
                        mode = 2;
                        break;
                    case "点动开":
                        mode = 3;
                        break;
                    default:
                        mode = 0;
                        break;
                }

            }
        }
        /// <summary>
        /// 点动延时时间
        /// </summary>
        public int DlyTime { get => dlyTime; set => dlyTime = value; }
        /// <summary>
        /// Only the pulse modes, 2 and above, expose the stored delay: mode 1 with DlyTime 5 gives
        /// "100000", while mode 2 with DlyTime 5 gives "5".
        /// </summary>
        public string DlyTimeStr { get { if (mode < 2) return "100000";else if (dlyTime == 100000) return "100000";else return dlyTime.ToString(); } }
    }
}
