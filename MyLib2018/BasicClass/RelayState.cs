namespace MyLib2018.BasicClass
{
    /// <summary>
    /// 联动设备继电器状态
    /// </summary>
    public class RelayState
    {
        /// <summary>
        /// 设备继电器编号
        /// </summary>
        public int Ch { get; set; }
        /// <summary>
        /// 继电器状态
        /// </summary>
        public bool State { get; set; }
    }
}
