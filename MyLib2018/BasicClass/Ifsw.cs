/*
 * Describes one iF smart-switch rule as raw strings and turns its week, trigger, sensor and switch
 * codes into readable Chinese text for display. Week, Sensor and the switch strings are
 * '|'-separated lists whose entries are split on '.', and each Get method rebuilds its text from
 * the current field value on every call.
 */
using System;
using System.Linq;

namespace MyLib2018.BasicClass
{
    /// <summary>
    /// iF智能开关控制功能
    /// </summary>
    public class Ifsw
    {
        /// <summary>
        /// 没做时间约束时的起始时间
        /// </summary>
        public const string CONST_TIME_STR = "2006/01/01 00:00:00";
        /// <summary>
        /// 当前功能是否显示标志
        /// </summary>
        private bool showFlag = false;
        public bool ShowFlag { get => showFlag; set => showFlag = value; }
        private int groupId = 0;
        /// <summary>
        /// 所属控制器编号
        /// </summary>
        public int GroupId { get => groupId; set => groupId = value; }
        /// <summary>
        /// 预约开始日期和时间
        /// </summary>
        private string stTime;
        public string StTime { get => stTime; set => stTime = value; }
        /// <summary>
        /// 预约结束日期和时间
        /// </summary>
        private string endTime;
        public string EndTime { get => endTime; set => endTime = value; }
        /// <summary>
        /// 输出动作周期
        /// </summary>
        private string week;
        public string Week { get => week; set => week = value; }
        /// <summary>
        /// Entries are joined with single spaces and no trailing space, so "1|7" gives "一 单次限时"; a
        /// null Week throws.
        /// </summary>
        public string GetWeekStr()
        {
            string weekStr = "";
            string[] array = null;
            if (week.Contains("|"))
            {
                array = week.Split('|');
            }
            else
            {
                array = new string[] { week };
            }
            for (int i = 0; i < array.Length; i++)
            {
                // The separator goes before each entry after the first, so no trailing space is
                // left.
                if (weekStr != "")
                    weekStr += " ";
                weekStr += GetWeekOneStr(array[i]);
            }

            return weekStr;
        }
        /// <summary>
        /// Codes 0 to 6 are Sunday through Saturday, and 7 is a single time-limited run; 8 and any
        /// unknown code both mean no time limit.
        /// </summary>
        private string GetWeekOneStr(string str)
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
                    return "单次限时";
                case "8":
                    return "不限时";
                default:
                    return "不限时";
            }
        }
        /// <summary>
        /// 执行开始时间段
        /// </summary>
        private string exeStTime;
        public string ExeStTime { get => exeStTime; set => exeStTime = value; }
        /// <summary>
        /// 执行结束时间段
        /// </summary>
        private string exeEndTime;
        public string ExeEndTime { get => exeEndTime; set => exeEndTime = value; }
        /// <summary>
        /// 持续输出的时间长度，到时结束本控制动作，单位小时
        /// </summary>
        private string duration;
        public string Duration { get => duration; set => duration = value; }
        /// <summary>
        /// 输出启动关闭策略
        /// </summary>
        private string triggers;
        public string Triggers { get => triggers; set => triggers = value; }
        /// <summary>
        /// Only "0" and "1" select their own strategies; null or any other value returns the third
        /// description.
        /// </summary>
        public string GetTriggersStr()
        {
            if (triggers == "0")
                return "有条件满足启动，无条件满足停止";
            else if (triggers == "1")
                return "条件都满足启动，有条件不满足停止";
            else
                return "条件都满足启动，无条件满足停止";
        }
        /// <summary>
        /// 输出传感与动作的关系
        /// </summary>
        private string sensor;
        public string Sensor { get => sensor; set => sensor = value; }
        /// <summary>
        /// Each entry has the form "channel.state", where state "1" means a signal is present and
        /// anything else means none; for example, "2.1|3.0" gives "输入通道2，有信号；输入通道3，无信号". An entry
        /// without a '.' throws.
        /// </summary>
        public string GetSensorStr()
        {
            string temp = "";
            string[] arrSensor = null;
            // A list without '|' is treated as a single entry.
            if (sensor.Contains("|"))
            {
                arrSensor = sensor.Split('|');
            }
            else
            {
                arrSensor = new string[] { sensor };
            }
            foreach (string ss in arrSensor)
            {
                if (temp != "")
                    temp += "；";
                string[] stemp = ss.Split('.');
                // The channel part is shown exactly as written, without being parsed as a number.
                temp += "输入通道" + stemp[0] + "，" + (stemp[1] == "1" ? "有信号" : "无信号");
            }
            return temp;
        }
        /// <summary>
        /// 开始执行动作
        /// </summary>
        private string stSwitch;
        public string StSwitch { get => stSwitch; set => stSwitch = value; }
        /// <summary>
        /// 结束执行动作，本参数可空
        /// </summary>
        private string endSwitch;
        public string EndSwitch { get => endSwitch; set => endSwitch = value; }
        /// <summary>
        /// Renders StSwitch or EndSwitch; each entry is "relay.action" or "relay.action.delay", and
        /// entries are joined with a full-width semicolon, so "1.2.5" gives "继电器1，点动关，延时5秒".
        /// </summary>
        public string GetSwitch(string switchStr)
        {
            string temp = "";
            string[] arrSwitch = null;
            if (switchStr.Contains("|"))
            {
                arrSwitch = switchStr.Split('|');
            }
            else
            {
                arrSwitch = new string[] { switchStr };
            }
            foreach (string ss in arrSwitch)
            {
                if (temp != "")
                    temp += "；";
                string[] stemp = ss.Split('.');
                temp += "继电器" + stemp[0] + "，" + GetActionStr(stemp);
            }
            return temp;
        }
        /// <summary>
        /// A two-part entry shows 吸合 only for action "1" and 断开 otherwise; pulse actions 2 and 3
        /// need a third part holding the delay in seconds, so "1.2" also shows 断开. Single-part
        /// entries and unknown action codes fall back to 断开.
        /// </summary>
        private string GetActionStr(string[] arr)
        {
            if (arr.Length == 2 && arr[1] == "1")
                return "吸合";
            if (arr.Length < 3)
                return "断开";
            switch (arr[1])
            {
                case "0":
                    return "断开";
                case "1":
                    return "吸合";
                case "2":
                    return "点动关，延时" + arr[2] + "秒";
                case "3":
                    return "点动开，延时" + arr[2] + "秒";
            }
            return "断开";
        }
    }
}
