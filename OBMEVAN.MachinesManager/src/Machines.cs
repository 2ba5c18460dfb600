/*
 * Keeps a terminal's stored row as public fields, covering identity, capacities and counts,
 * network and serial settings, and matching and user-interface options. Nothing in this class
 * reads or writes the terminal; it only holds values.
 */
namespace OBMEVAN.Data.Model
{
    /// <summary>
    /// A terminal's row: its identity and the parameters read and written by STDDevServer.
    /// </summary>
    public class Machines
    {
        public int acpanel_type;
        public int door_count;
        public int reader_count;
        public int aux_in_count;
        public int aux_out_count;
        public string platform;
        public string device_name;
        public int IsOnlyRFMachine;
        /// <summary>
        /// STDDevComm.PinWidth reads this from the option ~PinWidth and gives 0 when the value is
        /// missing or unreadable.
        /// </summary>
        public int PinWidth;
        /// <summary>
        /// STDDevComm.IsTFTMachine derives this by checking whether ~Platform contains TFT, with a
        /// case-sensitive match.
        /// </summary>
        public bool IsTFTMachine;
        public int max_finger_count;
        /// <summary>
        /// Stored as a short, while max_finger_count is an int; the same holds for usercount and
        /// max_user_count.
        /// </summary>
        public short fingercount;
        public int max_user_count;
        public short usercount;
        public string FirmwareVersion;
        public string sn;
        /// <summary>
        /// STDDevComm.GetCardFun reads this from ~CardFun, where 1 marks a card-only terminal.
        /// </summary>
        public int CardFun;
        public int FaceFunOn;
        public string IP;
        public string subnet_mask;
        public string gateway;
        public int FpVersion;
        public int MachineNumber;
        public int Baudrate;
        public int UserExtFmt;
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
        public int NetOn;
        public int RS232On;
        public int RS485On;
        public int FreeType;
        public int FreeTime;
        public short DateFormat;
        public int NoDisplayFun;
        public short UILanguage;
        public int VoiceTipsOn;
        public int TOMenu;
        public int VOLUME;
        public int VRYVH;
        public int KeyPadBeep;
    }
}
