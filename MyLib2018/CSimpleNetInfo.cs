/*
 * Holds an adapter description, matched by GetLocalMAC, and IP text.
 */
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace MyLib2018
{
    public class CSimpleNetInfo
    {
        public string Description;
        public string IPStr;
    }
}
