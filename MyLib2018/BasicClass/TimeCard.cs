/*
 * Holds one timer card: its enable flag, mode, exclusion date range, week codes, execution time
 * and a list of relay outputs. ChData parses a packed "ch.mode.delay|..." string into RelayCh
 * objects, and SwitchStr packs them back into the same format. The week helpers mirror
 * ControllerBase but have no label for code 8.
 */
using MyLib2018.BasicClass;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MyLib2018.BasicClass
{
    public class TimeCard
    {
        private int groupId = 0;
        public int GroupId { get=>groupId; set=>groupId=value; }
        private bool displayFlag = false;
        public bool DisplayFlag { get => displayFlag; set => displayFlag = value; }

        private bool enabled = false;
        /// <summary>
        /// 使能标志
        /// </summary>
        public bool Enabled { get => enabled; set => enabled = value; }
        private int mode = 0;
        /// <summary>
        /// 模式标志
        /// </summary>
        public int Mode { get => mode; set => mode = value; }
        private string startTime;
        /// <summary>
        /// 定时无效日期开始时间
        /// </summary>
        public string StartTime { get => startTime; set => startTime = value; }
        private string endTime;
        /// <summary>
        /// 定时无效日期结束时间
        /// </summary>
        public string EndTime { get => endTime; set => endTime = value; }
        private string week;
        /// <summary>
        /// 定时日信息采用数字方式，0为星期日，1-6为星期一-六，7位单次有效
        /// </summary>
        public string Week { get => week; set => week = value; }
        /// <summary>
        /// Splits only when '|' appears after the first character; otherwise the whole Week string
        /// is one element.
        /// </summary>
        public string[] WeekArr
        {
            get
            {
                int flag = week.IndexOf('|');
                if(flag >0)
                {
                    return week.Split('|');
                }
                else
                    return new string[] { week};
            }
        }
        public string GetWeek
        {
            get
            {
                string[] weekArr = WeekArr;
                string weekStr = "";
                foreach(string str in weekArr)
                {
                    weekStr += GetWeekOneStr(str) + " ";
                }
                return weekStr;
            }
        }
        /// <summary>
        /// Codes 0 to 6 are Sunday to Saturday and 7 is single-run; every other code, including 8,
        /// shows Sunday's label.
        /// </summary>
        public string GetWeekOneStr(string str)
        {
            switch (str)
            {
                case "0":
                    return "日";
                case "1":
                    return "一";
                case "2":
                    return "二";
                case "3":
                    return "三";
                case "4":
                    return "四";
                case "5":
                    return "五";
                case "6":
                    return "六";
                case "7":
                    return "单次";
                default:
                    return "日";
            }
        }
        private string exeTime;
        /// <summary>
        /// 执行日期开始时间&结束时间
        /// </summary>
        public string ExeTime { get => exeTime; set => exeTime = value; }
        //继电器通道数据解析
        public string ChData
        {
            // Setting OutNum first clears any existing relays, so each assignment replaces the
            // list rather than appending to it. Each non-empty entry must be three dot-separated
            // integers, so "1.2.50|3.0.100000" gives two relays. A malformed entry throws partway
            // through, and the relays parsed before it stay in the list.
            set
            {
                string[] strArr = value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                this.OutNum = strArr.Length;
                // The loop bound is the field just set through OutNum, so it equals the number of
                // non-empty entries.
                for(int i =0; i < outNum; i++)
                {
                    string[] s = strArr[i].Split('.');
                    relayChes.Add(new RelayCh() { Ch = Convert.ToInt32(s[0]), Mode = Convert.ToInt32(s[1]), DlyTime = Convert.ToInt32(s[2]) });
                }
            }
        }
        /// <summary>
        /// 动作输出的通道数
        /// </summary>
        private int outNum = 0;
        /// <summary>
        /// Any assignment empties RelayChes, so OutNum has to be set before relays are added, not
        /// after.
        /// </summary>
        public int OutNum { get => outNum; set
            {
                outNum = value;
                if (relayChes.Count > 0)
                    relayChes.Clear();
            } 
        }
        
        /// <summary>
        /// 继电器信息集合的集合
        /// </summary>
        private List<RelayCh> relayChes = new List<RelayCh>();
        public List<RelayCh> RelayChes { get => relayChes;  }
        
        /// <summary>
        /// Entries are joined by '|' in list order; channel 1, mode 2 and delay 50 give "1.2.50".
        /// </summary>
        public string SwitchStr 
        { 
            get 
            {
                string str = "";
                foreach(RelayCh rlch in relayChes)
                {
                    if(str.Length > 0)
                        str += "|";
                    str += rlch.Ch.ToString() + "." + rlch.Mode.ToString() + "." + rlch.DlyTime.ToString();
                }
                return str;
            } 
        }
    }
}
