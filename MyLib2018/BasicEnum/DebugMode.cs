/*
 * Lists the three link types a debug session can use: TCP server, TCP client or UDP.
 */
namespace MyLib2018.BasicEnum
{
    public enum DebugMode
    {
        TCP_Server,
        TCP_Client,
        UDP
    }
}
