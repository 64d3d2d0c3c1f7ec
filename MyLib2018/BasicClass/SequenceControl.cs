/*
 * Adds sequence-output settings to ControllerBase; Switch is a '|'-separated list of output steps,
 * exposed split as SwitchArr and joined with spaces as SwitchStr.
 */
using System;

namespace MyLib2018.BasicClass
{
    /// <summary>
    /// 时序控制功能的类
    /// </summary>
    public class SequenceControl : ControllerBase
    {
        /// <summary>
        /// 序列输出动作和持续时间
        /// </summary>
        public string Switch { get; set; }
        /// <summary>
        /// Splits on every call and keeps empty entries, so "a||b" yields three entries; a null
        /// Switch throws.
        /// </summary>
        public string[] SwitchArr { get => Switch.Split('|'); }
        /// <summary>
        /// Each entry gets a trailing space, so "a|b" gives "a b ".
        /// </summary>
        public string SwitchStr
        {
            get 
            {
                string[] arr = SwitchArr;
                string str = "";
                foreach (string s in arr)
                    str += s + " ";
                return str;
            }
        }
        /// <summary>
        /// 输出吸合信号延时
        /// </summary>
        public string OnDly { get; set; }
        /// <summary>
        /// 输出释放信号延时
        /// </summary>
        public string OffDly { get; set; }
        /// <summary>
        /// 执行完毕后，重复执行的等待时间，为0时不重复执行
        /// </summary>
        public string WaitDly { get; set; }
    }


}
