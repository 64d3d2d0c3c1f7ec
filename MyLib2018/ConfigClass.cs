namespace MyLib2018
{
    using System.IO.Ports;
    using System.Windows.Forms;
    //串口波特率枚举
   public enum SerialPortBaud
    {
        /// <summary>
        /// Underlying values are list positions, not rates: _b9600 is 6 and _b115200 is 12, so
        /// casting to int gives the index, not the baud.
        /// </summary>
        _b110,
        _b300,
        _b600,
        _b1200,
        _b2400,
        _b4800,
        _b9600,
        _b14400,
        _b19200,
        _b38400,
        _b56000,
        _b57600,
        _b115200,
        _b128000,
        _b230400,
        _b256000,
        _b460800,
        _b500000,
        _b512000,
        _b600000,
        _b750000,
        _b921600,
        _b1000000,
        _b1500000,
        _b2000000
    }
    //枚举串口数据位
   public enum PortDataBits
    {
        /// <summary>
        /// Values are set explicitly so a cast to int gives the bit count itself.
        /// </summary>
        _bit8 = 8,
        _bit9 = 9
    }

public enum ConfigStatus
{
    /// <summary>
    /// FreeStatus is 0, so an uninitialised field of this type starts idle.
    /// </summary>
    FreeStatus, //空闲
    IntoConfigMode,//进入配置模式
    SendATCmd,//发送AT指令
    SetUsartParam,//设置串口波特率
    GetUsartParam,//获取串口波特率

    SetCANBaud,//设置CAN波特率
    GetCANBaud,//获取CAN波特率

    SetCANFilter,//设置CAN滤波
    GetCANFilter,//获取CAN滤波

    SetCANFrameFormat,//设置CAN帧格式
    GetCANFrameFormat,//获取CAN帧格式

    SetRpackTime,//设置空闲接收时间
    GetRpackTime,//获取空闲接收时间

    SetTpackTime,//设置组包时间
    GetTpackTime,//获取组包时间

    SetDataMode1,//开启一对一模式
    GetDataMode1,//获取一对一模式

    SetDataMode2,//开启一对多模式
    GetDataMode2,//获取一对多模式

    SetDataMode5,//开启CAN桥接模式
    GetDataMode5,//读取CAN桥接模式

    SetTestMode,//关闭开启透传模式
    GetTestMode,//读取透传模式

    SetDataMode,//设置数据模式
    GetDataMode,//获取数据模式

    SetCANWrokMode,//设置CAN工作模式
    GetCANWrokMode,//获取CAN工作模式

    ModuleRST,//模块软件复位
    RestoreDefault,//回复出厂默认值

    GetFirmwareVersion,//获取固件版本
    ATO,//退出命令模式


}

/// <summary>
/// 获取网卡中Type的类型
/// </summary>
public enum NetCardType
{
    物理网卡 = 0,
    /// <summary>
    /// 虚拟的网卡，即PCI/PCMIA等插槽网卡的接口
    /// </summary>
    虚拟网卡= 1,
    /// <summary>
    /// 无线类型的网卡
    /// </summary>
    无线网卡 = 2,
    未知网卡 = 3
}
}
