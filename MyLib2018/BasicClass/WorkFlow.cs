/*
 * Describes one workflow step: the key states to turn on and off, stored as '|'-separated strings,
 * and a delay in tenths of a second.
 */
using System;

namespace MyLib2018.BasicClass
{
    // 工作流
    public class WorkFlow
    {
        // 按键开状态
        public string OnChs { get; set; }
        public string OnChsStr
        {
            // Throws NullReferenceException if OnChs has not been set; the same holds for
            // OffChsStr.
            get { return this.OnChs.Replace('|', ' '); }
        }
        // 按键关状态
        public string OffChs { get; set; }
        public string OffChsStr
        {
            get { return this.OffChs.Replace('|', ' '); }
        }
        // 延时时间 精度为 0.1秒
        public string DlyTime { get; set; }

        
    }
}
