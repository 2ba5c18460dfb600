/*
 * Carries one terminal's parameters as plain fields. It covers much the same settings as Machines,
 * but under other names and sometimes other types: IPAddress, NetMask and GATEIPAddress stand for
 * IP, subnet_mask and gateway. Nothing in this class converts between the two classes.
 */
namespace OBMEVAN.Data.Model.PullSDK
{
    public class ObjDeviceParam
    {
        public int PinWidth;
        public int UserExtFmt;
        public bool IsTFTMachine;
        public string Platform;
        public string DeviceName;
        public int MaxUserFingerCount;
        /// <summary>
        /// Holds a count, while MaxUserFingerCount holds a capacity; the same pairing applies to
        /// UserCount and MaxUserCount.
        /// </summary>
        public int TemplateCount;
        public int FaceCount;
        public int MaxUserCount;
        public int UserCount;
        public string FirmVer;
        public string SerialNumber;
        public int CardFun;
        public int FaceFunOn;
        public string IPAddress;
        public string NetMask;
        public string GATEIPAddress;
        public string MachineType;
        public string ZKFPVersion;
        public int MachineNumber;
        /// <summary>
        /// Held as text here, while Machines.Baudrate is an int.
        /// </summary>
        public string RS232BaudRate;
        public int FP1_1Threshold;
        public int FP1_NThreshold;
        public int Face1_1Threshold;
        public int Face1_NThreshold;
        public int Only1_1Mode;
        public int OnlyCheckCard;
        public int MifireMustRegistered;
        public int RFCardOn;
        public int Mifire;
        public int MifireId;
        public int FreeType;
        public int FreeTime;
        /// <summary>
        /// An int here, while Machines holds DateFormat and UILanguage as shorts.
        /// </summary>
        public int DateFormat;
        public int NoDisplayFun;
        public int UILanguage;
        public int VoiceTipsOn;
        public int VRYVH;
        public int KeyPadBeep;
        public int TOMenu;
        public int VOLUME;
        public int NetOn;
        public int RS232On;
        public int RS485On;
    }
}
