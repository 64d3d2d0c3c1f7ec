namespace MyLib2018.Protocol
{
    // 协议接口
    public interface ProtocolInterface
    {
        // 数据处理
        void DataProcessing(byte[] recvBuf);
        // 处理过程
        int ProceState { get; set; }

    }
}
