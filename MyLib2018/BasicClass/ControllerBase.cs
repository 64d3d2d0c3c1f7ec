/*
 * Holds one controller group's schedule settings as strings, plus helpers that turn the
 * '|'-separated Week code list into Chinese weekday labels for display. WeekArr splits the stored
 * codes, and GetWeek maps each code through GetWeekOneStr and joins the results.
 */
using System;
using System.Linq;

namespace MyLib2018.BasicClass
{
    public class ControllerBase
    {
        /// <summary>
        /// 所属控制器编号
        /// </summary>
        public int GroupId { get; set; }
        /// <summary>
        /// 列表显示标志
        /// </summary>
        public bool DisplayFlag { get; set; }
        /// <summary>
        /// 预约开始日期和时间
        /// </summary>
        public string StTime { get; set; }
        /// <summary>
        /// 预约结束日期和时间
        /// </summary>
        public string EndTime { get; set; }
        /// <summary>
        /// 输出动作周期
        /// </summary>
        private string week;
        public string Week { get { return week; } set { week = value; } }
        /// <summary>
        /// Splits only when a '|' appears after the first character; a leading '|' or no separator
        /// at all returns the whole string as one element, and a null Week throws.
        /// </summary>
        public string[] WeekArr
        {
            get 
            {
                int flag = week.IndexOf('|');
                if (flag > 0)
                {
                    return week.Split('|');
                }
                else
                    return new string[] { week };
            }
        }
        /// <summary>
        /// Every label is followed by a space, so "1|3" becomes "一 三 " with a trailing space.
        /// </summary>
        public string GetWeek
        {
            get
            {
                // WeekArr is read on each call, so a change to Week shows up at once.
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
        /// Codes 0 to 6 map to Sunday through Saturday, and 7 and 8 map to the one-off and
        /// no-schedule labels; any other code, including an empty string, falls back to Sunday's
        /// label.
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
                case "8":
                    return "不预约";
                default:
                    return "日";
            }
        }
        /// <summary>
        /// 执行开始时间段
        /// </summary>
        public string ExeStTime { get; set; }
        /// <summary>
        /// 执行结束时间段
        /// </summary>
        public string ExeEndTime { get; set; }
        /// <summary>
        /// 输出传感与动作的关系
        /// </summary>
        public string ExeSensor { get; set; }
        /// <summary>
        /// 暂无应用
        /// </summary>
        public string Reserve { get; set; }
        /// <summary>
        /// 单调模式时本参数为传感器正序开始数值，为0时表示从无信号变为有信号；窗口模式时为输入通道
        /// </summary>
        public string SensorStValue { get; set; }
        /// <summary>
        /// 暂无应用
        /// </summary>
        public string Reserve2 { get; set; }
        /// <summary>
        /// 单调模式时本参数为传感器正序结束的数值，为1时表示从无信号变为有信号；窗口模式时为传感器触发时间，单位100毫秒，窗口模式下，直线作为时基动作
        /// </summary>
        public string SensorEndValue { get; set; }
        /// <summary>
        /// 输出执行动作次数
        /// </summary>
        public string Times { get; set; }
    }
}
