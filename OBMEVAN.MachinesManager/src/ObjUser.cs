namespace OBMEVAN.Data.Model.PullSDK
{
    /// <summary>
    /// A user as the terminal holds it. Group is a group id as text: the program's when sent, the
    /// terminal's when read. StartTime and EndTime are dates as yyyyMMdd, or empty.
    /// </summary>
    public class ObjUser
    {
        public string Id;
        public string Pin;
        public string Name;
        public string Password;
        public string CardNo;
        public int Privilege;
        public string Group;
        public string StartTime;
        public string EndTime;
    }
}
