/*
 * Numbers the AT reply stages a protocol handler can be waiting in; 0 means idle.
 */
using System;

namespace MyLib2018.Protocol.Enum
{
    // 处理过程
    public enum EAtProceState
    {
        Free = 0,
        AtAck = 1,
        GetIotParamAck = 2,
        SetIotParamAck = 3,
        IotLinkStatAck = 4
    }
}
