/*
 * Holds the timing state for the upgrade send loop: an interval counter (default 5), a Timeout
 * timestamp and an end flag.
 */
using System;

namespace MyLib2018.BasicClass
{
    public class UpgradeTimeOut
    {
        int interval = 5;   //区间时间为 5个单位时间 单位时间为20ms
        public int Interval
        {
            get { return interval; }
            set { interval = value;  }
        }
        public DateTime Timeout = DateTime.Now;
        //结束标志
        bool upgradeEnd = false;
        public bool UpgradeEnd
        {
            get { return upgradeEnd; }
            set { upgradeEnd = value; }
        }
    }
}
