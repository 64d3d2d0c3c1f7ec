/*
 * Plain data record for one found device: addresses, version, name, link state, encryption flag
 * and channel counts.
 */
namespace MyLib2018
{
    public class CDeviceInfo
    {
        public string MAC;
        public string IP;
        public string Ver;
        public string DeviceName;
        public string linkStat;
        public bool EncryptyEN;
        public int OutputChNum;
        public int InputChNum;
    }
}
