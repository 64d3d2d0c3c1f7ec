/*
 * Record for one network card: a card-type text, its IPv4 address strings, and a nested adapter
 * description whose properties are all kept as strings.
 */
using System.Collections.Generic;

namespace MyLib2018
{
    public class NetCardInfo
    {
        public string fCardType;
        /// <summary>
        /// Starts as an empty list rather than null, so callers can add addresses straight away.
        /// </summary>
        public List<string> IPv4List = new List<string>();
        public CAdapter adapter = new CAdapter();

        /// <summary>
        /// 网卡信息（字符串形式）
        /// </summary>
        public class CAdapter
        {
            public string Id;
            public string Name;
            public string Description;
            public string NetworkInterfaceType;
            public string IsReceiveOnly;
            public string SupportsMulticast;
            public string Speed;
            public string GetPhysicalAddress;
        }
    }
}
