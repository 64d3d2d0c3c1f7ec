/*
 * Steps of a time exchange; each read or out step is paired with a state that waits for its
 * acknowledgement.
 */
namespace MyLib2018
{
    // 时间状态
    public enum TimeReadState
    {
        GetSetState,
        TimeReadEn,
        TimeReadWaitAck,
        TimeReadOUT,
        TimeReadOUTWaitAck
    }
}
