/*
 * Plain fields for Wiegand settings in two groups, output and input, each with a format string,
 * pulse width, pulse interval and content value.
 */
namespace OBMEVAN.Data.Model.PullSDK
{
    public class STD_WiegandFmt
    {
        public string OutWiegandFmt;
        public int OutFailureId;
        public int OutAreaCode;
        public int OutPulseInterval;
        public int OutPulseWidth;
        public int OutContent;
        public string InWiegandFmt;
        public int InBitCount;
        public int InPulseWidth;
        public int InPulseInterval;
        public int InContent;
    }
}
