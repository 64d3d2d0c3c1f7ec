using System;

namespace MyLib2018.BasicClass
{
    /// <summary>
    /// 设备显示类
    /// </summary>
    public class DisplayDevice
    {
        /// <summary>
        /// 加密通道状态
        /// </summary>
        public bool AesEnabled { get; set; }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// 设备IP地址
        /// </summary>
        public string Ip { get; set; }
        /// <summary>
        /// 联網状况
        /// </summary>
        public int LinkState { get; set; }
        /// <summary>
        /// Only LinkState 3 shows as online; any other value, including 0 or unknown codes, shows
        /// as offline.
        /// </summary>
        public string LinkStateStr
        {
            get
            {
                switch (LinkState)
                {
                    case 3:
                        return "在线";
                    default:
                        return "离线";
                }
            }
        }
        /// <summary>
        /// Mac地址字符串
        /// </summary>
        public string Mac { get; set; }
        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }
    }
}
