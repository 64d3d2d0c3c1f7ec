using System.Runtime.InteropServices;

namespace CommProtocol
{
    /// <summary>
    /// 读卡的具体命令结构体, 用于con_reader
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct QueryCard
    {
        /// <summary>
        /// The marshaled image is 48 bytes, three 16-byte card blocks, with no padding because of
        /// Pack = 1. The first 16 bytes are reserved and carry no check bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block1Res;    //block1 reserve; third block  is the first sector 
        /// <summary>
        /// cardType and notCardType are bytes 16 and 17, the first two bytes of the second 16-byte
        /// block.
        /// </summary>
        public byte cardType;          //block2[0], 机器卡类型：0-次卡，1-里程卡，2-计时卡, *** must to be 0
        public byte notCardType;        //block2[1], 次数卡启用标志：0-禁用， 1-启用, *** must to be 1
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] block2Res;    //block2 reserve  12 bytes
        /// <summary>
        /// These land at offsets 30 and 31, the last two bytes of the second 16-byte block. Every
        /// 16-byte block in these card structs that carries checks keeps the sum byte at its byte
        /// 14 and the XOR byte at its byte 15.
        /// </summary>
        public byte sector1Block2AddCRC;  //block3[0], 扇区1 的块2累加校验
        public byte sector1Block2AndOrCRC;    //block3[1], 扇区1 的块2按位异或校验
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block3Res;    //block3 reserve
   
    };

    /// <summary>
    /// 资费卡管理命令数据段, *** ctrl_rates use this
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RateCard
    {
        /// <summary>
        /// The layout totals 48 bytes, three 16-byte blocks. timeInterval takes bytes 0 to 3.
        /// </summary>
        public uint timeInterval;        //block1[0] 计时时间间隔, 以horus为单位
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] flowInterval;    //block1[1] 计流量间隔
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] rate;    //block1[2] 资费比率
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] firstAmount;     //block1[3] 首次扣费额度
        public byte deductionMethod;    //block2[0] 扣费方式
        /// <summary>
        /// Bytes 14 and 15, closing the first 16-byte block. deductionMethod at byte 13 is the last
        /// data byte before them.
        /// </summary>
        public byte sector1Block1AddCRC; //block2[1] 扇区1 块1 累加校验
        public byte sector1Block1AndOrCRC;//block2[2] 扇区1 块1 按位异或校验
        public byte cardType;      //block2[3] 机器卡类型
        public byte notCardType;    //block3[0] 次数卡启用标识
        /// <summary>
        /// machineGroup takes bytes 18 to 21 and is not 4-byte aligned, which Pack = 1 allows. res
        /// then fills bytes 22 to 29.
        /// </summary>
        public uint machineGroup;    //block3[2] 机器允许充值的组标识
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] res;          //block3 reserve
        /// <summary>
        /// Bytes 30 and 31, closing the second 16-byte block.
        /// </summary>
        public byte sector1Block2AddCRC;  //block4[12] 扇区1 块2 累加校验
        public byte sector1Block2AndOrCRC;    //block4[13] 扇区1 块2 按位异或校验
        public byte machLimitBalanceMethod; //block5[0] 机器余额限制方式
        /// <summary>
        /// machLimitBalance takes bytes 33 to 36, right after the one-byte method at 32.
        /// </summary>
        public uint machLimitBalance;  //block5[1] 机器余额限制
        public byte aircraftAllowance;     //block5[5] 机器允许余额上限
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] machineLimitSubsidy;   //block5[6] 机器限制补贴额度
        public byte machineLimitWTNMethod; //block5[9] 机器限制提水量方式
        public uint machineLimitWTN;   //block5[10] 机器限制提水量
        /// <summary>
        /// Bytes 46 and 47, closing the third 16-byte block. Any field added before them breaks the
        /// 48-byte layout.
        /// </summary>
        public byte sector1Block3AddCRC;  //block6[14] 扇区1 块3 累加校验
        public byte sector1Block3AndOrCRC;    //block6[15] 扇区1 块3 按位异或校验
    };

    /// <summary>
    /// 读取数据的具体命令结构体, 用于con_reader
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TimeCard
    {
        /// <summary>
        /// 48 bytes in all, three 16-byte blocks. The first 16 bytes are reserved.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block1Res;   //block1 reserve; third block is the first sector
        public byte cardType;       //block2[0], 机器卡类型：0-次卡，1-里程卡，2-计时卡
        public byte notCardType;    //block2[1], 计时卡启用标志：0-禁用， 1-启用
        /// <summary>
        /// year through weeks are one byte each at bytes 18 to 24, so year holds only 0 to 255.
        /// block2Res pads bytes 25 to 29 so the check bytes stay at 30 and 31.
        /// </summary>
        public byte year;          //block2[2], 
        public byte month;
        public byte day;
        public byte hour;
        public byte min;
        public byte sec;
        public byte weeks;         //block2[8]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public byte[] block2Res;    //block2 reserve  5 bytes
        /// <summary>
        /// Offsets 30 and 31, the end of the second 16-byte block. block3Res then fills bytes 32 to
        /// 47 with no check bytes of its own.
        /// </summary>
        public byte sector1Block2AddCRC;    //block3[14], 扇区1 的块2累加校验
        public byte sector1Block2AndOrCRC;    //block3[15], 扇区1 的块2按位异或校验
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block3Res;     //block3 reserve
  
    };

    /// <summary>
    /// 卡片中的充值卡、消费卡数据块格式, 用于con_reader
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopupOrCashCard
    {
        /// <summary>
        /// Unlike the other card structs, the first 16-byte block carries data. topupFlag is byte 0
        /// and amount takes bytes 1 to 4, unaligned, which Pack = 1 allows.
        /// </summary>
        public byte topupFlag;  // 充值卡充值标志，不同bytes原来没用这个的格式都一样
        public uint amount;     // 密码卡数据块1密码
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public byte[] block1Res;    //block1 reserve 9 bytes
        /// <summary>
        /// Bytes 14 and 15, closing the first 16-byte block after block1Res fills bytes 5 to 13.
        /// </summary>
        public byte sector1Block1AddCRC;    //block1[14], 扇区1 的块1累加校验
        public byte sector1Block1AndOrCRC;    //block1[15], 扇区1 的块1按位异或校验
        public byte cardType;       //block2[0], 机器卡类型：0-次卡，1-里程卡，2-计时卡
        public byte notCardType;    //block2[1], 次数卡启用标志：0-禁用， 1-启用
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public byte[] block2Res;    //block2 reserve 12 bytes
        /// <summary>
        /// Bytes 30 and 31. The final 16 reserved bytes keep the total at 48.
        /// </summary>
        public byte sector1Block2AddCRC;    //block3[14], 扇区1 的块2累加校验
        public byte sector1Block2AndOrCRC;    //block3[15], 扇区1 的块2按位异或校验
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block3Res;     //block3 reserve
    };


    /// <summary>
    /// 充值机心跳包协议_0x01(下传), 用于con_topupMachine
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopUpMachineCmd01
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        /// <summary>
        /// Every frame struct here opens with the same 20 bytes: header, version, two 6-byte MAC
        /// fields, type, 2-byte number, command byte and 2-byte dataLen. The data section always
        /// starts at offset 20, so this prefix must stay identical across all of them.
        /// </summary>
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        /// <summary>
        /// Each MAC field is marshaled as exactly 6 inline bytes whatever the array's length. An
        /// array shorter than 6 makes marshaling fail.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        /// <summary>
        /// Pack = 1 matters here: sourceMachineNum sits at offset 15, and with default packing the
        /// marshaler would move it to 16 and shift every later byte of the frame. The same holds in
        /// every frame struct in this file.
        /// </summary>
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x01]////

        //数据段
        public ushort dataLen;  //数据长度:[0x001E]/*数据净长度*/
        /// <summary>
        /// Multi-byte fields are marshaled in the host's byte order, low byte first on x86 and x64.
        /// </summary>
        public uint whiteListNumber;    //白名单数量:[0x?????]///
        public uint rechargeListSerialNumber;   //充值列表流水号:[0x????????]///
        public uint rechargeRecordSerialNumber; //充值记录流水号:[0x????????]///

        //机器充值
        public uint cardNumber; //卡片编号:[0x????????]///
        public byte topUpMode;  //充值模式：0x00―实时模式；0x01―批量模式///
        public byte topUpType;  //充值类型：1―现金；2―现金+奖励////
        public uint topUpAmount;    //充值金额：XXXXX.XX元////
        public uint cashBalance;    //现金余额：XXXXX.XX元////
        public uint balanceOfBenefits;  //补贴余额：XXXXX.XX元/////
        public uint prepaidPhoneTime;   //预付电话时间/////

        /// <summary>
        /// The trailer is always three bytes in this order: the sum byte, the XOR byte, then the
        /// tail byte. A frame's marshaled size is therefore 23 plus the byte count of its data
        /// fields.
        /// </summary>
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验

        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 充值机心跳包协议_0x01(上传)-确认, 用于con_topupMachine
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopUpMachineCmd01Ack
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x01]////

        //数据段
        public ushort dataLen;  //数据长度:[0x000C]////

        /// <summary>
        /// targetMachineNumber is 2 bytes and the two uints follow without padding.
        /// </summary>
        public ushort targetMachineNumber;  //目标机编号
        public uint systemTime; //系统时间
        public uint rechargeRecordSerialNumber; //充值记录流水号

       // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 充值机心跳包协议_0x02(下传), 用于con_topupMachine
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopUpMachineCmd02
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x02]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0019]////
        public byte listTheType;    //列表类型
        public uint whiteListNumber;    //白名单数量
        public byte listOperationMark; //列表操作标志
        /// <summary>
        /// Marshaled as ten inline uints, 40 bytes, inside the frame. The array must hold at least
        /// 10 elements when marshaled, because an array shorter than SizeConst makes marshaling
        /// fail.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public uint[] aListOfNumbers; //充值卡列表

        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 充值机心跳包协议_0x02(上传)-确认, 用于con_topupMachine
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopUpMachineCmd02Ack
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x02]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0005]////

        /// <summary>
        /// The data section is 4 + 1 = 5 bytes, matching 0x0005, so the whole frame is 20 + 5 + 3 =
        /// 28 bytes.
        /// </summary>
        public uint whiteListNumber;    //白名单列表数量
        public byte executionStatus; //执行情况

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 充值机心跳包协议_0x03(下传), 用于con_topupMachine
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopUpMachineCmd03
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x03]////

        //数据段
        public ushort dataLen;  //数据长度:[0x000E]////
        /// <summary>
        /// cardStartSector and listTheType are single bytes after two 4-byte values.
        /// </summary>
        public uint systemTime; //系统时间
        public uint cardPassowrd;    //充值卡密码
        public byte cardStartSector;   //不明
        public byte listTheType;    //列表类型

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 充值机心跳包协议_0x03(上传)-确认, 用于con_topupMachine
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopUpMachineCmd03Ack
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x03]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0001]////

        /// <summary>
        /// One data byte, matching 0x0001, giving a 24-byte frame. TopUpMachineCmd04Ack and
        /// TransceiverCmd04Ack have the same shape.
        /// </summary>
        public byte executionStatus; //执行状态

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 充值机心跳包协议_0x04(下传), 用于con_topupMachine
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopUpMachineCmd04
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x04]////

        //数据段
        public ushort dataLen;  //数据长度:[0x000C]////

        /// <summary>
        /// The two heartbeat fields are 2 bytes each, so they cannot exceed 65535.
        /// </summary>
        public ushort targetMachineNum;  //目标机编号
        public uint systemTime; //系统时间
        public ushort heartbeatInterval;    //充值机心跳间隔
        public ushort heartbeatAckDly;   //充值机心跳应答延时

        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 充值机心跳包协议_0x04(上传)-确认, 用于con_topupMachine
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopUpMachineCmd04Ack
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x04]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0001]////

        public byte executionStatus; //执行状态

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 充值机心跳包协议_0x05(下传), 用于con_topupMachine
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopUpMachineCmd05
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x05]////

        //数据段
        public ushort dataLen;  //数据长度:[0x00CA]////
        public uint rechargeListSerialNumber;    //充值列表流水号
        public byte rechargeListOperationType;    //充值列表操作类型

        //充值列表1
        public uint cardNumber1;    //卡号
        /// <summary>
        /// The frame always carries all ten slots of 17 bytes each: a 4-byte card number, a 1-byte
        /// type, then three 4-byte values. Unused slots are still sent. Slot n starts 17 × (n − 1)
        /// bytes after cardNumber1.
        /// </summary>
        public byte rechargeType1;    //充值类型
        public uint rechargeMoney1;   //充值金额
        public uint rechargeStartTime1;   //充值生效时间
        public uint rechargeEndTime1;   //充值截止时间

        //2
        public uint cardNumber2;
        public byte rechargeType2;
        public uint rechargeMoney2;
        public uint rechargeStartTime2;
        public uint rechargeEndTime2;

        //3
        public uint cardNumber3;
        public byte rechargeType3;
        public uint rechargeMoney3;
        public uint rechargeStartTime3;
        public uint rechargeEndTime3;

        //4
        public uint cardNumber4;
        public byte rechargeType4;
        public uint rechargeMoney4;
        public uint rechargeStartTime4;
        public uint rechargeEndTime4;

        //5
        public uint cardNumber5;
        public byte rechargeType5;
        public uint rechargeMoney5;
        public uint rechargeStartTime5;
        public uint rechargeEndTime5;

        //6
        public uint cardNumber6;
        public byte rechargeType6;
        public uint rechargeMoney6;
        public uint rechargeStartTime6;
        public uint rechargeEndTime6;

        //7
        public uint cardNumber7;
        public byte rechargeType7;
        public uint rechargeMoney7;
        public uint rechargeStartTime7;
        public uint rechargeEndTime7;

        //8
        public uint cardNumber8;
        public byte rechargeType8;
        public uint rechargeMoney8;
        public uint rechargeStartTime8;
        public uint rechargeEndTime8;

        //9
        public uint cardNumber9;
        public byte rechargeType9;
        public uint rechargeMoney9;
        public uint rechargeStartTime9;
        public uint rechargeEndTime9;

        //10
        public uint cardNumber10;
        public byte rechargeType10;
        public uint rechargeMoney10;
        public uint rechargeStartTime10;
        public uint rechargeEndTime10;

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 充值机心跳包协议_0x05(上传)-确认, 用于con_topupMachine
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopUpMachineCmd05Ack
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x05]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0006]////

        /// <summary>
        /// Here the operation type comes before the serial number, the reverse of
        /// TopUpMachineCmd05. Each struct must keep its own order. The data is 1 + 4 + 1 = 6 bytes,
        /// matching 0x0006, so the frame is 29 bytes.
        /// </summary>
        public byte rechargeListOperationType;    //充值列表操作类型
        public uint rechargeListSerialNumber; //充值列表流水号
        public byte executionStatus; //执行状态

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };


    /// <summary>
    /// 充值机心跳包协议_0x06(下传), 用于con_topupMachine
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopUpMachineCmd06
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x06]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0010]////
        /// <summary>
        /// Four uints give 16 data bytes, matching 0x0010, so the frame is 20 + 16 + 3 = 39 bytes.
        /// </summary>
        public uint cardSerialNumber;   //卡片流水号
        public uint cardNumber; //卡片编号
        public uint cashBalance;    //现金余额
        public uint balanceOfBenefits;    //补贴余额

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 充值机心跳包协议_0x06(上传)-确认, 用于con_topupMachine
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TopUpMachineCmd06Ack
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x06]////

        //数据段
        public ushort dataLen;  //数据长度:[0x000C]////
        public uint cardSerialNumber;   //卡片流水号
        public uint cardNumber; //卡片编号
        /// <summary>
        /// topUpType is one byte, so topUpAmount starts at an odd offset within the data section.
        /// </summary>
        public byte topUpType;    //充值类型
        public uint topUpAmount;    //充值金额

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 收发器心跳包协议_0x01(下传), 用于con_Transceiver
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TransceiverCmd01
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x01]////

        //数据段
        public ushort dataLen;  //数据长度:[0x000C]/*数据净长度*/


        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 收发器心跳包协议_0x01(上传)-确认, 用于con_Transceiver
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TransceiverCmd01Ack
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x01]////

        //数据段
        public ushort dataLen;  //数据长度:[0x000C]////

        /// <summary>
        /// Three ushorts, 6 bytes of data fields in all.
        /// </summary>
        public ushort targetMachineNum;  //目标机编号
        public ushort heartbeatInterval;    //充值机心跳间隔
        public ushort heartbeatAckDly;   //充值机心跳应答延时

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 收发器心跳包协议_0x04(下传), 用于con_Transceiver
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TransceiverCmd04
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x04]////

        //数据段
        public ushort dataLen;  //数据长度:[0x000C]////

        public ushort targetMachineNum;  //目标机编号
        public ushort heartbeatInterval;    //充值机心跳间隔
        public ushort heartbeatAckDly;   //充值机心跳应答延时

        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// 收发器心跳包协议_0x04(上传)-确认, 用于con_Transceiver
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TransceiverCmd04Ack
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0x04]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0001]////

        public byte executionStatus; //执行状态

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// USB读卡器命令帧_0xD0(下传), 用于con_USBReader
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct USBReaderCmdD0
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        /// <summary>
        /// This frame has an empty data section, so the check bytes follow dataLen directly. The
        /// marshaled frame is 23 bytes, the 20-byte prefix plus the 3-byte trailer.
        /// </summary>
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0xD0]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0000]/*数据净长度*/


        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// USB读卡器命令帧_0xD0(上传)-确认, 用于con_USBReader
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct USBReaderCmdD0Ack
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0xD0]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0005]////

        /// <summary>
        /// 1 + 4 = 5 data bytes, matching 0x0005, giving a 28-byte frame.
        /// </summary>
        public byte cardStatus;  //卡状态标识
        public uint cardSerialNumber;   //卡片流水号

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    #region Quaridex_IOT_Reader
    /// <summary>
    /// USB读卡器命令帧_0xD1(下传), 用于con_USBReader
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct USBReaderCmdD1
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0xD1]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0019]////

        public uint cardSerialNum;  //卡流水号
        /// <summary>
        /// Three fixed entries of 9 bytes each: a 1-byte sector number, then the old and new 4-byte
        /// values.
        /// </summary>
        public byte sectorNum1; //扇区号1
        public uint oldPassword1;   //旧密码1
        public uint newPassword1;   //新密码1

        public byte sectorNum2; //扇区号2
        public uint oldPassword2;   //旧密码2
        public uint newPassword2;   //新密码2

        public byte sectorNum3; //扇区号3
        public uint oldPassword3;   //旧密码3
        public uint newPassword3;   //新密码3

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// USB读卡器命令帧_0xD1(上传)-确认, 用于con_USBReader
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct USBReaderCmdD1Ack
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0xD1]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0014]////

        /// <summary>
        /// The status byte comes before the 4-byte serial number, as in USBReaderCmdD0Ack.
        /// </summary>
        public byte cardStatus; //卡状态标识
        public uint cardSerialNumber;   //卡片流水号
        /// <summary>
        /// Sector numbers and their status bytes alternate in pairs. Reading them as all sectors
        /// first would misplace every status byte.
        /// </summary>
        public byte sector1;    //扇区1
        public byte sector1ExeStatus;   //扇区1密码修改执行状态
        public byte sector2;    //扇区2
        public byte sector2ExeStatus;   //扇区2密码修改执行状态
        public byte sector3;    //扇区3
        public byte sector3ExeStatus;   //扇区3密码修改执行状态

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// USB读卡器命令帧_0xD2(下传), 用于con_USBReader
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct USBReaderCmdD2
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0xD2]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0099]////

        public uint cardSerialNum;  //卡流水号

        /// <summary>
        /// Nine fixed entries of 5 bytes each: a 1-byte block number followed by its 4-byte value.
        /// The data section begins with the 4-byte cardSerialNum.
        /// </summary>
        public byte dataBlock1; //数据块1
        public uint dataBlock1Password; //数据块1密码

        public byte dataBlock2; //数据块2
        public uint dataBlock2Password; //数据块2密码

        public byte dataBlock3; //数据块3
        public uint dataBlock3Password; //数据块3密码

        public byte dataBlock4; //数据块4
        public uint dataBlock4Password; //数据块4密码

        public byte dataBlock5; //数据块5
        public uint dataBlock5Password; //数据块5密码

        public byte dataBlock6; //数据块6
        public uint dataBlock6Password; //数据块6密码

        public byte dataBlock7; //数据块7
        public uint dataBlock7Password; //数据块7密码

        public byte dataBlock8; //数据块8
        public uint dataBlock8Password; //数据块8密码

        public byte dataBlock9; //数据块9
        public uint dataBlock9Password; //数据块9密码

        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// USB读卡器命令帧_0xD2(上传)-确认, 用于con_USBReader
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct USBReaderCmdD2Ack
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0xD2]////

        //数据段
        public ushort dataLen;  //数据长度:[0x54]////

        /// <summary>
        /// As in the other reader acks, one status byte and a 4-byte serial number lead the data
        /// section.
        /// </summary>
        public byte cardStatus; //卡状态标识
        public uint cardSerialNumber;   //卡片流水号

        //数据块1
        public byte dataBlock1; //数据块1
        public byte dataBlock1ExeStatus; //数据块1读状态
        /// <summary>
        /// Nine entries of 18 bytes each: block number, status, then 16 data bytes. Each array must
        /// have 16 elements for marshaling to succeed.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block1Data;   //块1数据

        //数据块2
        public byte dataBlock2; //数据块2
        public byte dataBlock2ExeStatus; //数据块2读状态
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block2Data;   //块2数据

        //数据块3
        public byte dataBlock3; //数据块3
        public byte dataBlock3ExeStatus; //数据块3读状态
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block3Data;   //块3数据

        //数据块4
        public byte dataBlock4; //数据块4
        public byte dataBlock4ExeStatus; //数据块4读状态
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block4Data;   //块4数据

        //数据块5
        public byte dataBlock5; //数据块5
        public byte dataBlock5ExeStatus; //数据块5读状态
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block5Data;  //块5数据

        //数据块6
        public byte dataBlock6; //数据块6
        public byte dataBlock6ExeStatus; //数据块6读状态
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block6Data;   //块6数据

        //数据块7
        public byte dataBlock7; //数据块7
        public byte dataBlock7ExeStatus; //数据块7读状态
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block7Data;   //块7数据

        //数据块8
        public byte dataBlock8; //数据块8
        public byte dataBlock8ExeStatus; //数据块8读状态
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block8Data;   //块8数据

        //数据块9
        public byte dataBlock9; //数据块9
        public byte dataBlock9ExeStatus; //数据块9读状态
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block9Data;   //块9数据

        // 消息体
        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };

    /// <summary>
    /// USB读卡器命令帧_0xD3(下传), 用于con_USBReader
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct USBReaderCmdD3
    {
        //帧
        public byte frameHeader;    //帧头[0x55]
        public byte protocolVer;   //数据协议版本[0x10](高4位:i 表示基本版、 e 表示扩充版;低4位为版本号, 1表示1.0)、
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] computerMacAddr;  //上位机Mac地址:[0x00~0xFF]///
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] machineMacAddr;    //本机Mac地址:[0x01~0xFE]///
        public byte machineType;   //源机类型//
        public ushort sourceMachineNum; //源机编号//
        public byte CmdFlag;    //命令标记:[0xD3]////

        //数据段
        public ushort dataLen;  //数据长度:[0x0199]////

        public uint cardSerialNum;  //卡流水号

        public byte dataBlock1; //数据块1
        public uint dataBlock1Password; //数据块1密码
        /// <summary>
        /// Nine entries of 21 bytes each: block number, 4-byte value, then 16 data bytes. All nine
        /// are always sent.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block1Data;   //块1数据

        public byte dataBlock2; //数据块2
        public uint dataBlock2Password; //数据块2密码
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block2Data;   //块2数据

        public byte dataBlock3; //数据块3
        public uint dataBlock3Password; //数据块3密码
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block3Data; //块3数据

        public byte dataBlock4; //数据块4
        public uint dataBlock4Password; //数据块4密码
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block4Data;   //块4数据

        public byte dataBlock5; //数据块5
        public uint dataBlock5Password; //数据块5密码
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block5Data;   //块5数据

        public byte dataBlock6; //数据块6
        public uint dataBlock6Password; //数据块6密码
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block6Data;   //块6数据

        public byte dataBlock7; //数据块7
        public uint dataBlock7Password; //数据块7密码
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block7Data;   //块7数据

        public byte dataBlock8; //数据块8
        public uint dataBlock8Password; //数据块8密码
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block8Data;   //块8数据

        public byte dataBlock9; //数据块9
        public uint dataBlock9Password; //数据块9密码
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] block9Data;   //块9数据

        public byte addCRC; //累加校验
        public byte exclusiveOrCRC; //按位异或校验
        public byte frameTail;  //帧尾[0xAA]
    };
    #endregion


}
