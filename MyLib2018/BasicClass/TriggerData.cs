/*
 * Holds the settings for one trigger: its name, mode, input and output edge direction, command
 * string and row count. It also holds an ExeRows list of the rows it runs. Because TriggerData
 * derives from TriggerBase, a TriggerData can itself sit in another trigger's ExeRows.
 */
using System.Collections.Generic;

namespace MyLib2018.BasicClass
{
    /// <summary>
    /// 功能：协助巡航触发的类
    /// </summary>
    public class TriggerData : TriggerBase
    {
        private string tdName;
        public string TdName
        {
            get { return tdName; }
            set { tdName = value; }
        }

        private int triggerMode;
        public int TriggerMode
        {
            get { return triggerMode; }
            set { triggerMode = value; }
        }

        /// <summary>
        /// 0 selects the rising edge (low to high) and 1 the falling edge; other values are not
        /// checked here.
        /// </summary>
        private int inStateTrigger = 0;    //值为0时，为IO输入从低到高方式触发 值为1时为IO输入从高到低方式触发
        public int InStateTrigger
        {
            get { return inStateTrigger; }
            set { inStateTrigger = value; }
        }
        private int outStateTrigger = 0;    //值为0时，为IO输出从低到高方式触发 值为1时为IO输出从高到低方式触发
        public int OutStateTrigger
        {
            get { return outStateTrigger; }
            set { outStateTrigger = value; }
        }
        private string cmdTrigger;	    //命令触发字符
        public string CmdTrigger
        {
            get { return cmdTrigger; }
            set { cmdTrigger = value; }
        }
        private int rowsNum = 0;  //表示当前任务需要几行来表示，一行表示一个事件，若为3，则表示需要巡航点1 巡航点2 和 巡航点3 三行表示
        public int RowsNum
        {
            get { return rowsNum; }
            set { rowsNum = value; }
        }
        /// <summary>
        /// The list is created with the object and has no setter, so callers fill or clear it in
        /// place. Nothing here keeps RowsNum equal to its Count.
        /// </summary>
        private List<TriggerBase> exeRows = new List<TriggerBase>();
        public List<TriggerBase> ExeRows
        {
            get { return exeRows; }
        }
    }

}
