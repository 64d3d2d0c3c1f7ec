/*
 * Defines the request and reply frame layouts for water control commands 0x01 to 0x07, one pair
 * per command. Every struct starts with the same 20-byte header: marker, version, two 6-byte MAC
 * arrays, machine type, source number, command flag and data length. Every struct also ends with
 * the same 3-byte trailer, so only the payload in between differs. Sequential layout with Pack=1
 * makes declaration order and field sizes equal the byte stream. That lets a struct be converted
 * to or from a buffer through Marshal with no padding bytes.
 */
using System.Runtime.InteropServices;

namespace CommProtocol
{
    #region WaterControlMachineCmd0x01
    //WaterControlMachineCmd0x01
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd01
    {
        /// <summary>
        /// Marshals to 61 bytes in total: the 20-byte header, 38 payload bytes and the 3-byte
        /// trailer.
        /// </summary>
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        /// <summary>
        /// Marshalled inline as 6 bytes. A default-constructed struct leaves this array null, so
        /// callers allocate it before filling the frame. The same holds for every MAC array below.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        /// <summary>
        /// Marshal writes this field, and every other ushort and uint in these structs, in the
        /// host's native byte order.
        /// </summary>
        public ushort dataLen;//数据域长度
        public uint whiteListNumber;//白名单序列号
        public uint consumptionRecordSerialNumber;//消费记录存储序列
        public uint cardNumber;
        public byte deductionModel;//扣费模式
        public byte deductionWallet;//扣费钱包
        /// <summary>
        /// Starts at offset 34: 20 header bytes, then three uints, then two bytes. Without Pack=1
        /// it would move to 36, and every field after it would no longer match the frame.
        /// </summary>
        public uint consumptionOfWater;//总口扣费前用水量
        public uint consumptionAmount;//本口扣费金额
        public uint consumptionTime;//本次扣费时间
        public uint cashBalance;//现金补贴余额
        public uint balanceOfBenefits;//福利补贴余额
        public uint spendingTime;//消费时长
        public byte addCRC;
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    //WaterControlMachineCmd0x01Ack
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd01Ack
    {
        /// <summary>
        /// Reply layout for 0x01, 37 bytes in total: 20 header bytes, a 14-byte payload and 3
        /// trailer bytes.
        /// </summary>
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        public ushort targetMachineNum;//目標机器号
        public uint systemTime;//系統時間，秒
        public uint consumptionRecordSerialNumber;   
        public ushort heartbeatInterval;//心跳间隔
        public ushort heartbeatAckDly;//心跳应答延迟
        /// <summary>
        /// The trailer follows the last payload field with no gap. Adding or resizing a payload
        /// field therefore shifts these three bytes and changes the total size.
        /// </summary>
        public byte addCRC;//保留，设为默认值
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    #endregion
    
    #region WaterControlMachineCmd0x02
    //WaterControlMachineCmd0x02
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd02
    {
        /// <summary>
        /// Marshals to 69 bytes, of which the card list alone accounts for 40.
        /// </summary>
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        public byte listTheType;//白名单类型
        public uint whiteListNumber;//白名单序列号
        public byte listOperationMark;//名单操作标志位
        /// <summary>
        /// SizeConst fixes the list at 10 uints (40 bytes). A frame therefore always carries 10
        /// slots, however many card numbers are filled in.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public uint[] aListOfNumbers;//N张卡号   
        public byte addCRC;
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    //WaterControlMachineCmd0x02Ack
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd02Ack
    {
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        /// <summary>
        /// The operation mark comes before the list serial here, while the 0x02 request has them in
        /// the reverse order. Each struct's declaration order is its byte order, so the two cannot
        /// share one field sequence.
        /// </summary>
        public byte listOperationMark;//名单操作标志位
        public uint whiteListNumber;//白名单序列号
        public byte executionStatus;//执行状态
        public byte addCRC;//保留，设为默认值
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    #endregion

    #region WaterControlMachineCmd0x03
    //WaterControlMachineCmd0x03
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd03
    {
        /// <summary>
        /// Marshals to 70 bytes. The payload mixes one-byte mode fields with four-byte value
        /// fields, so most uints land on unaligned offsets that only Pack=1 preserves.
        /// </summary>
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        public uint systemTime;//系統時間，秒
        public uint takeTimeOff;//取水阀关闭延时时间长度
        public uint deductTheFlowInterval;//扣款流程间隔时间
        public uint rate;//单价
        public uint amountFirstDeduction;//首次扣款金额
        /// <summary>
        /// Sits at offset 40, after the header (20) and five uints (20). machineGroup then starts
        /// at 41.
        /// </summary>
        public byte consumptionModel;//消费模式
        public uint machineGroup;//机器所在的组
        public byte flowDetectinMark;//流量检测标志位
        public byte machLimitConAmountModel;//单机限制消费金额模式
        public uint machLimitConsumptionAmount;//单机限制消费金额
        public byte machLimitSubAmountModel;//单机限制补贴金额模式
        public uint machLimitSubsidynAmount;//单机限制补贴金额
        public byte machLimitWTNModel;//单机限制用水量模式
        public uint machLimitWTN;//单机限制用水量
        public uint cardPassword;//卡密码
        public byte cardStartSector;//卡起始扇区
        public byte listType;//名单类型	
        public byte addCRC;//保留，设为默认值
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    //WaterControlMachineCmd0x03Ack
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd03Ack
    {
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        /// <summary>
        /// This single status byte is the whole payload. The 0x03, 0x04, 0x06 and 0x07 replies
        /// share this 24-byte shape field for field.
        /// </summary>
        public byte executionStatus;//执行状态
        public byte addCRC;//保留，设为默认值
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    #endregion

    #region WaterControlMachineCmd0x04
    //WaterControlMachineCmd0x04
    [StructLayout(LayoutKind.Sequential, Pack = 1)] 
    public struct WaterControlMachineCmd04
    {
        /// <summary>
        /// Marshals to 33 bytes. The 10-byte payload holds the same fields as the 0x01 reply
        /// without the record serial, so their offsets differ after systemTime.
        /// </summary>
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        /// <summary>
        /// Occupies payload offsets 20 and 21, so systemTime starts at 22.
        /// </summary>
        public ushort targetMachineNum;//目標机器号
        public uint systemTime;//系統時間，秒
        public ushort heartbeatInterval;//心跳间隔
        public ushort heartbeatAckDly;//心跳应答延迟
        public byte addCRC;//保留，设为默认值
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    //WaterControlMachineCmd0x04Ack
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd04Ack
    {
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        public byte executionStatus;//执行状态
        public byte addCRC;//保留，设为默认值
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    #endregion
    
    #region WaterControlMachineCmd0x05
    //WaterControlMachineCmd0x05
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd05
    {
        /// <summary>
        /// Carries no payload, so it marshals to 23 bytes: the header followed directly by the
        /// trailer.
        /// </summary>
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        /// <summary>
        /// With no payload fields, the trailer starts right after this field at offset 20.
        /// </summary>
        public ushort dataLen;//数据域长度
        public byte addCRC;//保留，设为默认值
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    //WaterControlMachineCmd0x05Ack
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd05Ack
    {
        /// <summary>
        /// Reply layout for 0x05, 66 bytes in total. Its payload repeats the 0x03 request's
        /// settings fields in the same order but without systemTime, so each field sits 4 bytes
        /// earlier than in that request.
        /// </summary>
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        /// <summary>
        /// Starts at offset 20 here, whereas the same field starts at offset 24 in the 0x03
        /// request.
        /// </summary>
        public uint takeTimeOff;//取水阀关闭延时时间长度
        public uint deductTheFlowInterval;//扣款流程间隔时间
        public uint rate;//单价
        public uint amountFirstDeduction;//首次扣款金额
        public byte consumptionModel;//消费模式
        public uint machineGroup;//机器所在的组
        public byte flowDetectinMark;//流量检测标志位
        public byte machLimitConAmountModel;//单机限制消费金额模式
        public uint machLimitConsumptionAmount;//单机限制消费金额
        public byte machLimitSubAmountModel;//单机限制补贴金额模式
        public uint machLimitSubsidynAmount;//单机限制补贴金额
        public byte machLimitWTNModel;//单机限制用水量模式
        public uint machLimitWTN;//单机限制用水量
        public uint cardPassword;//卡密码
        public byte cardStartSector;//卡起始扇区
        public byte listType;//名单类型	
        public byte addCRC;//保留，设为默认值
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    #endregion
    
    #region WaterControlMachineCmd0x06
    //WaterControlMachineCmd0x06
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd06
    {
        /// <summary>
        /// Marshals to 27 bytes: the header, one 4-byte card number and the trailer.
        /// </summary>
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        public uint cardNumber;//查询卡号
        public byte addCRC;//保留，设为默认值
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    //WaterControlMachineCmd0x06Ack
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd06Ack
    {
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        /// <summary>
        /// Single-byte status payload; this struct matches the other 24-byte replies field for
        /// field.
        /// </summary>
        public byte executionStatus;//执行状态
        public byte addCRC;//保留，设为默认值
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    #endregion
    
    #region WaterControlMachineCmd0x07
    //WaterControlMachineCmd0x07
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd07
    {
        /// <summary>
        /// Same 23-byte, payload-free layout as the 0x05 request, so the two frames differ on the
        /// wire only in field values.
        /// </summary>
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        public byte addCRC;//保留，设为默认值
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    //WaterControlMachineCmd0x07Ack
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WaterControlMachineCmd07Ack
    {
        /// <summary>
        /// Reply layout for 0x07; it matches the other 24-byte status-only replies.
        /// </summary>
        public byte frameHeader;//0X68
        public byte protocolVer;//0XFF
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;//mac地址
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;//机器端MAC地址
        public byte machineType;
        public ushort sourceMachineNum;//发送方机器号
        public byte CmdFlag;//命令類型标识
        public ushort dataLen;//数据域长度
        /// <summary>
        /// Sits at offset 20, the first byte after the header, followed directly by the trailer.
        /// </summary>
        public byte executionStatus;//执行状态
        public byte addCRC;//保留，设为默认值
        public byte exclusiveOrCRC;//异或校验
        public byte frameTail;//0X16
    };
    #endregion
}
