namespace OBMEVAN.Data.Model.PullSDK
{
    public enum DoorType
    {
        Door1 = 1
    }

    public enum EventType
    {
        TamperingWarning,
        DeviceConnected,
        DeviceDisconnected,
        MCU_WAKEUP_BY_CARD,
        DOOR_OPEN_CARD_OR_FIRST_CARD,
        DOOR_OPEN,
        DOOR_CLOSE,
        INTO_NORMAL_OPEN_STATUS,
        ALARM_BY_CARD_OR_FINGERPRINT,
        OPEN_SSN,
        UNREGISTER_CARD,
        ALARM_BY_ILLEGALLY_OPENING_DOOR,
        VERIFY_BY_PASSWORD,
        INVALID_TIMEZONE,
        MC_COMPARE_FAILED
    }

    public enum DoorState
    {
        Closed,
        Open
    }

    /// <summary>
    /// The door sensor's state as the terminal reports it.
    /// </summary>
    public enum DOOR_STATE
    {
        MDOOR_NC = 1
    }

    /// <summary>
    /// How a user was verified. The real-time handlers also report 200 for an event that is no
    /// verification.
    /// </summary>
    public enum VERIFY_MODE
    {
        FP_TYPE = 1,
        PASSWORD_TYPE = 3,
        CARD_TYPE = 4,
        NEED_PASSWD = 5
    }

    /// <summary>
    /// A finger's index on the terminal, 0 to 9.
    /// </summary>
    public enum FingerType
    {
    }

    public enum ValidType
    {
        NormalFinger = 1,
        DuressFinger = 3
    }

    public enum FaceType
    {
        ZK
    }

    /// <summary>
    /// What GetDeviceStatus counts; the numbers are the terminal's.
    /// </summary>
    public enum MachineDataStatusCode
    {
        MDSC_User_Count = 1,
        MDSC_Finger_Count = 2,
        MDSC_Face_Count = 3,
        MDSC_User_Capacity = 4,
        MDSC_Finger_Capacity = 5
    }

    public enum DeviceInfoCode
    {
        Device_MachineNo,
        Device_RS232Baudrate,
        Device_FPMatch_1N,
        Device_FPMatch_N,
        Device_Only1v1,
        Device_OnlyCheckCard,
        Device_MifireMustRegistered,
        Device_FreeOffKind,
        Device_FreeOffSet,
        Device_DateFormat,
        Device_VoiceOnKind,
        Device_NetOn,
        Device_RS232On,
        Device_RS485On,
        Device_LockDrivertime,
        Device_SID_Len,
        Device_Region_Len,
        Device_WGDelayTime,
        Device_WGPulsewidth
    }

    public enum RS232_Baudrate
    {
        R1200,
        R2400,
        R4800,
        R9600,
        R19200,
        R38400,
        R57600,
        R115200
    }

    /// <summary>
    /// A finger placed on the reader, with the quality of its image.
    /// </summary>
    public delegate void STD_FingerFeature(int Score);

    public delegate void STD_OnEnrollFinger(string EnrollNumber, int FingerIndex, int ActionResult, int TemplateLength);
}
