using System;
using MyLib2018.Protocol.Enum;

namespace MyLib2018.Protocol.Class
{
    public class AtCmd
    {
        private DateTime Timeout = DateTime.Now;
        public bool TimeoutFlag { get { if ((DateTime.Now - Timeout).TotalMilliseconds > 500) return true; else return false; } }

        public EAtProceState eAtProce;
    }
}
