using System;

namespace OBMEVAN.Data.Model.PullSDK
{
    /// <summary>
    /// One attendance record of a terminal.
    /// </summary>
    public class ObjTransAction
    {
        public string Pin;
        public DateTime Time;
        public int VerifyMethod;
        public int State;
        public int WorkCode;
    }
}
