namespace MyLib2018.BasicEnum
{
    // 软件适用类型
    public enum enSoftSystemType
    {
        /// <summary>
        /// No explicit values are given, so reordering shifts the number of every later member.
        /// </summary>
        KPConfigSoft, //表示GW201配置软件
        KPTimeSWConfigSoft, //表示开关时配置软件
        UpgradeFirmware433Soft, //表示升级程序，适合KP102/KP52模块
        NetMomitor, //表示JK200/KP200模块监控软件
    }
}
