namespace OBMEVAN.Data.Model.PullSDK
{
    /// <summary>
    /// The program's record of one terminal: where it is reached and what it is.
    /// </summary>
    public class ObjDevice
    {
        public int ID;
        public string IP;
        public int Port = 4370;
        public int CommPassword;
        public string Platform;
        public int UserExtFmt;
        public bool IsTFTMachine;
        public int FPVersion;
    }
}
