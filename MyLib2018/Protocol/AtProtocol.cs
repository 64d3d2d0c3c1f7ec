/*
 * Holds the AT exchange state as an integer: SerialPortComm writes ProceState before each command
 * and reads it to route the reply. DataProcessing here ignores the bytes and resets the state to
 * 0.
 */
using MyLib2018.Protocol.Enum;

namespace MyLib2018.Protocol
{
    public class AtProtocol : ProtocolInterface
    {
        public int ProceState { get; set; }
        
        public void DataProcessing(byte[] recvBuf)
        {
            switch ((EAtProceState)ProceState)
            {
                case EAtProceState.AtAck:
                    break;
                case EAtProceState.GetIotParamAck:
                    break;
                case EAtProceState.SetIotParamAck:
                    break;
                case EAtProceState.IotLinkStatAck:
                    break;
                default:
                    break;
            }
            ProceState = 0;
        }
    }
}
