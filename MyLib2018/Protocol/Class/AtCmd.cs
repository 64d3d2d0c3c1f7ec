/*
 * TimeoutFlag turns true once more than 500 ms have passed since this object was created.
 */
using System;
using MyLib2018.Protocol.Enum;

namespace MyLib2018.Protocol.Class
{
    public class AtCmd
    {
        private DateTime sendTime = DateTime.Now;
        public bool TimeoutFlag { get { return (DateTime.Now - sendTime).TotalMilliseconds > 500; } }

        public EAtProceState eAtProce;
    }
}
