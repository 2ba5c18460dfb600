using System;

namespace OBMEVAN.Data.Model.PullSDK
{
    /// <summary>
    /// One real-time event of a terminal, as the program reports it.
    /// </summary>
    public class ObjRTLogInfo
    {
        public DateTime Date;
        public int DevID;
        public string IP;
        public string DoorID;
        public EventType EType;
        public string DoorStatus;
        public string InOutStatus;
        public string Pin;
        public string CardNo;
        public string StatusInfo;
        public string VerifyType;
        public string WarningStatus;
    }
}
