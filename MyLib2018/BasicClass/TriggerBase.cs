namespace MyLib2018.BasicClass
{
    /// <summary>
    /// 触发控制
    /// </summary>
    public class TriggerBase
    {
        /// <summary>
        /// 监视开关类型
        /// </summary>
        public int Switch { get; set; }
        /// <summary>
        /// 执行继电器通道
        /// </summary>
        public int OutCh { get; set; }
        /// <summary>
        /// 动作输出持续时间
        /// </summary>
        public int DlyTime { get; set; }
    }
}
