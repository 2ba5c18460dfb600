/*
 * Adapts one standalone terminal, reached through an STDDevComm instance, to the IDeviceServer
 * interface and to a set of STD_-prefixed operations. InitDevice must run first: it creates the
 * STDDevComm and wires eight device callbacks, and most other members return ErrNotInitialized
 * (-999) while no instance exists. Read methods pull settings, door and Wiegand options, users and
 * templates off the device and map them into the data-model types. Write methods map the other
 * way, turning weekly time segments and group lists into the device's numbered time zones and
 * groups. Device callbacks are buffered under a lock as ObjRTLogInfo records, which GetRTLogs
 * drains after asking the device to raise its pending events. Several IDeviceServer members have
 * no implementation here and return ErrReset (-13) or null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZK.Utils;
using OBMEVAN.Data.Model;
using OBMEVAN.Data.Model.PullSDK;
using ZK.ConfigManager;
using OBMEVAN.Data.IDAL.PullSDK;

namespace OBMEVAN.MachinesManager
{
    /// <summary>
    /// Holds at most one STDDevComm at a time, plus the monitoring state (flag, private event and
    /// buffer) that the callback handlers and GetRTLogs share under lock(this).
    /// </summary>
    public class STDDevServer : IDeviceServer
    {
        /// <summary>
        /// Device calls report success as a non-negative value, so callers test results with "&gt;=
        /// RET_SUCCESS" or "&lt; RET_SUCCESS" rather than equality.
        /// </summary>
        private const int RET_SUCCESS = 0;
        /// <summary>
        /// Returned by every interface member that has no implementation for this device type, so
        /// callers can tell "not supported" apart from a device error.
        /// </summary>
        private const int ErrReset = -13;
        /// <summary>
        /// Outer dictionary key used for the holiday time-zone entry built in
        /// GetSTDAloneSDKTimeZoneDic, kept apart from key 1, which holds the 24/7 entry.
        /// </summary>
        private const int HolidayTZIndex = 0;

        /// <summary>
        /// The single connection object for the current device; null until InitDevice runs, and
        /// replaced (not reused) on each later InitDevice call.
        /// </summary>
        STDDevComm STD_Comm;

        #region IDeviceServer Members

        /// <summary>
        /// Returns false and leaves any existing connection untouched when dev is null; otherwise
        /// replaces the connection object and returns true without connecting to the device.
        /// </summary>
        public bool InitDevice(ObjDevice dev)
        {
            if (dev != null)
            {
                // An older instance is disconnected and all eight handlers are removed so it can
                // no longer raise events into this server after being replaced. Removal with "new"
                // delegates works because delegates built from the same method and target compare
                // equal.
                if (STD_Comm != null)
                {
                    STD_Comm.Disconnect();
                    STD_Comm.OnAlarm -= new STDDevComm.AlarmEventHandler(STD_Comm_OnAlarm);
                    STD_Comm.OnAttTransaction -= new STDDevComm.AttTransactionEventHandler(STD_Comm_OnAttTransaction);
                    STD_Comm.OnDoor -= new STDDevComm.DoorEventHandler(STD_Comm_OnDoor);
                    STD_Comm.OnVerify -= new STDDevComm.VerifyEventHandler(STD_Comm_OnVerify);
                    STD_Comm.OnConnected -= new STDDevComm.ConnectedEventHandler(STD_Comm_OnConnected);
                    STD_Comm.OnDisconnected -= new STDDevComm.DisconnectedEventHandler(STD_Comm_OnDisconnected);
                    STD_Comm.OnEnrollFinger -= new STDDevComm.EnrollFingerEventHandler(STD_Comm_OnEnrollFinger);
                    STD_Comm.OnHIDNum -= new STDDevComm.HIDNumEventHandler(STD_Comm_OnHIDNum);
                }
                // Handlers added through the FingerFeature and OnEnrollFinger event accessors
                // belong to the old instance and are not carried over to this one.
                STD_Comm = new STDDevComm(dev);

                // The same eight handlers must be attached to every new instance, because each one
                // is detached from the previous instance above.
                STD_Comm.OnAlarm += new STDDevComm.AlarmEventHandler(STD_Comm_OnAlarm);
                STD_Comm.OnAttTransaction += new STDDevComm.AttTransactionEventHandler(STD_Comm_OnAttTransaction);
                STD_Comm.OnDoor += new STDDevComm.DoorEventHandler(STD_Comm_OnDoor);
                STD_Comm.OnVerify += new STDDevComm.VerifyEventHandler(STD_Comm_OnVerify);
                STD_Comm.OnConnected += new STDDevComm.ConnectedEventHandler(STD_Comm_OnConnected);
                STD_Comm.OnDisconnected += new STDDevComm.DisconnectedEventHandler(STD_Comm_OnDisconnected);
                STD_Comm.OnEnrollFinger += new STDDevComm.EnrollFingerEventHandler(STD_Comm_OnEnrollFinger);
                STD_Comm.OnHIDNum += new STDDevComm.HIDNumEventHandler(STD_Comm_OnHIDNum);

                // Success here means only that the object was created; Connect must still be
                // called before any device operation.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returned by members that need STD_Comm while InitDevice has not yet run.
        /// </summary>
        int ErrNotInitialized = -999;
        /// <summary>
        /// Null until InitDevice has run; afterwards it returns the ObjDevice held by the current
        /// STDDevComm.
        /// </summary>
        public ObjDevice DevInfo
        {
            get
            {
                if (STD_Comm != null)
                {
                    return STD_Comm.Device;
                }
                return null;
            }
        }

        /// <summary>
        /// False before InitDevice; afterwards it reports the connection state kept by STDDevComm.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                if (STD_Comm != null)
                {
                    return STD_Comm.IsConnected;
                }
                return false;
            }
        }

        /// <summary>
        /// The timeout argument is not passed on; STDDevComm.Connect is called without it, and its
        /// result is returned unchanged.
        /// </summary>
        public int Connect(int timeout = 3000)
        {
            if (STD_Comm != null)
            {
                return STD_Comm.Connect();
            }
            return ErrNotInitialized;
        }

        /// <summary>
        /// Always reports RET_SUCCESS once initialised, because STDDevComm.Disconnect returns no
        /// status here.
        /// </summary>
        public int Disconnect()
        {
            if (STD_Comm != null)
            {
                STD_Comm.Disconnect();
                return RET_SUCCESS;
            }
            return ErrNotInitialized;
        }

        public int RebootDevice()
        {
            if (STD_Comm != null)
            {
                return STD_Comm.RebootDevice();
            }
            return ErrNotInitialized;
        }

        /// <summary>
        /// Makes no device call and always reports success.
        /// </summary>
        public int CancelAlarm()
        {
            return RET_SUCCESS;
        }

        /// <summary>
        /// Passes the DoorType's numeric value as the door id; only the delay is used further down,
        /// since Unlock takes just a duration.
        /// </summary>
        public int OpenDoor(DoorType doorType, int time)
        {
            return STD_OpenDoor((int)doorType, time);
        }

        /// <summary>
        /// Unlocks the single door for DelaySeconds, scaled for older platforms; returns
        /// ErrNotInitialized before InitDevice, otherwise the Unlock result.
        /// </summary>
        public int STD_OpenDoor(int DoorId, int DelaySeconds)
        {
            int ret = RET_SUCCESS;
            int _delaySeconds = DelaySeconds;

            if (STD_Comm == null) return ErrNotInitialized;
            // The Length > 5 check comes first so that Substring(0, 6) cannot throw on a short
            // platform string; a null or short platform keeps the delay unchanged.
            if (DevInfo.Platform != null && DevInfo.Platform.Length > 5)
            {
                if (DevInfo.Platform.Substring(0, 6) == "ZEM500" ||
                    DevInfo.Platform.Substring(0, 6) == "ZEM560")
                {
                    // These two platforms take the delay in different units: seconds are
                    // multiplied by 100 and divided by 4 in integer arithmetic, so 5 seconds
                    // becomes 125 and 3 seconds becomes 75.
                    _delaySeconds = DelaySeconds * 100 / 4;
                }
            }

            ret = STD_Comm.Unlock(_delaySeconds);

            return ret;
        }

        /// <summary>
        /// This overload without a duration is not supported and reports ErrReset.
        /// </summary>
        public int OpenDoor(DoorType doorType)
        {
            return ErrReset;
        }

        public int SetDeviceParam(string itemValues)
        {
            return ErrReset;
        }

        public int GetDeviceParam(ref byte buffer, int bufferSize, string itemValues)
        {
            return ErrReset;
        }

        public int ControlDevice(int operationID, int param1, int param2, int param3, int param4, string options)
        {
            return ErrReset;
        }

        public int CloseDoor(DoorType doorType)
        {
            return ErrReset;
        }

        public int NormalOpenDoor(DoorType doorType, bool state)
        {
            return ErrReset;
        }

        public int SetDeviceData(string tableName, string data, string options)
        {
            return ErrReset;
        }

        public int GetDeviceData(ref byte buffer, int bufferSize, string tableName, string fileName, string filter, string options)
        {
            return ErrReset;
        }

        public int GetDeviceDataCount(string tableName, string filter, string options)
        {
            return ErrReset;
        }

        public int DeleteDeviceData(string tableName, string filter, string options)
        {
            return ErrReset;
        }

        public int GetRTLog(ref byte buffer, int bufferSize)
        {
            return ErrReset;
        }

        public int SearchDevice(string commType, string address, ref byte buffer)
        {
            return ErrReset;
        }

        /// <summary>
        /// Device search is not implemented for this device type and yields null rather than an
        /// empty list, so callers must check for null.
        /// </summary>
        public List<ObjMachine> SearchDeviceEx(string commType, string address)
        {
            return null;
        }

        public int ModifyIPAddress(string commType, string address, string buffer)
        {
            return ErrReset;
        }

        public int SetDeviceFileData(string fileName, ref byte buffer, int bufferSize, string options)
        {
            return ErrReset;
        }

        public int GetDeviceFileData(ref byte buffer, ref int bufferSize, string fileName, string options)
        {
            return ErrReset;
        }

        public int CloseAuxiliary(int auxiliaryID)
        {
            return ErrReset;
        }

        
        /// <summary>
        /// Writes one named system option and returns the device's status; ErrNotInitialized before
        /// InitDevice.
        /// </summary>
        public int STD_SetSysOption(String optName, String optValue)
        {
            int ret;
            if (STD_Comm == null)
                return ErrNotInitialized;

            ret = RET_SUCCESS;

            ret = STD_Comm.SetSysOption(optName, optValue);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// optValue is set to an empty string before the init check so the out value is defined
        /// even when ErrNotInitialized is returned.
        /// </summary>
        public int STD_GetSysOption(String optName, out String optValue)
        {
            int ret;
            optValue = "";
            if (STD_Comm == null)
                return ErrNotInitialized;

            ret = RET_SUCCESS;

            ret = STD_Comm.GetSysOption(optName, out optValue);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Reads the device's settings and counters one by one into an ObjDeviceParam and then
        /// copies them into the Machines model. Every read is independent: a failed read leaves
        /// that field as ObjDeviceParam's constructor set it and the loop goes on, and a progress
        /// log entry follows each step. Because ret is overwritten by every call, the value
        /// returned is the status of the final RS485 read, not a summary of all reads.
        /// </summary>
        public int STD_GetDeviceParam(Machines Model)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret = RET_SUCCESS;
            bool boolValue;
            int intValue;
            string strValue;
            ObjDeviceParam DevParam = new ObjDeviceParam();

            ret = RET_SUCCESS;

            SysLogServer.WriteLog("开始获取设备参数...");

            // PIN width and the extended user format come from values STDDevComm already holds, so
            // these two need no device round trip.
            DevParam.PinWidth = STD_Comm.PinWidth;
            DevParam.UserExtFmt = STD_Comm.Device.UserExtFmt;
            SysLogServer.WriteLog("获取工号长度与验证模式完成");

            // The TFT result decides later which free-time options are read, so a failed query
            // leaves IsTFTMachine at its default and the non-TFT branch is taken.
            ret = STD_Comm.IsTFTMachine(out boolValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.IsTFTMachine = boolValue;
            }
            SysLogServer.WriteLog("是否为彩屏机");

            // Option names beginning with a tilde are passed to the device exactly as written, the
            // same as the plain names.
            ret = STD_Comm.GetSysOption("~Platform", out strValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.Platform = strValue;
            }

            ret = STD_Comm.GetSysOption("~DeviceName", out strValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.DeviceName = strValue;
            }
            SysLogServer.WriteLog("获取设备名称");

            // Capacities and counts come from GetDeviceStatus with a status code, while named
            // options come from GetSysOption as strings.
            ret = STD_Comm.GetDeviceStatus(MachineDataStatusCode.MDSC_Finger_Capacity, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.MaxUserFingerCount = intValue;
            }

            SysLogServer.WriteLog("获取指纹容量");

            ret = STD_Comm.GetDeviceStatus(MachineDataStatusCode.MDSC_Finger_Count, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.TemplateCount = intValue;
            }

            SysLogServer.WriteLog("获取指纹数");

            ret = STD_Comm.GetDeviceStatus(MachineDataStatusCode.MDSC_Face_Count, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.FaceCount = intValue;
            }
            SysLogServer.WriteLog("获取人脸数");

            ret = STD_Comm.GetDeviceStatus(MachineDataStatusCode.MDSC_User_Capacity, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.MaxUserCount = intValue;
            }
            SysLogServer.WriteLog("获取用户容量");

            ret = STD_Comm.GetDeviceStatus(MachineDataStatusCode.MDSC_User_Count, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.UserCount = intValue;
            }
            SysLogServer.WriteLog("获取用户数");

            ret = STD_Comm.GetFirmwareVersion(out strValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.FirmVer = strValue;
            }
            SysLogServer.WriteLog("获取固件版本");

            ret = STD_Comm.GetSerialNumber(out strValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.SerialNumber = strValue;
            }
            SysLogServer.WriteLog("获取序列号");

            ret = STD_Comm.GetCardFun(out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.CardFun = intValue;
            }
            SysLogServer.WriteLog("获取CardFun");

            // String options holding numbers are kept only when int.TryParse succeeds; a
            // non-numeric reply leaves the field unchanged even though the read itself succeeded.
            ret = STD_Comm.GetSysOption("FaceFunOn", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    DevParam.FaceFunOn = intValue;
            }

            SysLogServer.WriteLog("获取FaceFunOn");

            ret = STD_Comm.GetDeviceIP(out strValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.IPAddress = strValue;
            }

            SysLogServer.WriteLog("获取IP");


            // The netmask and gateway are stored only when they parse as IP addresses, so a
            // malformed reply leaves the field empty rather than copying bad text into the model.
            System.Net.IPAddress address;
            ret = STD_Comm.GetSysOption("NetMask", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (System.Net.IPAddress.TryParse(strValue, out address))
                    DevParam.NetMask = strValue;
            }

            SysLogServer.WriteLog("获取子网掩码");

            ret = STD_Comm.GetSysOption("GATEIPAddress", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (System.Net.IPAddress.TryParse(strValue, out address))
                    DevParam.GATEIPAddress = strValue;
            }

            SysLogServer.WriteLog("获取网关地址");

            ret = STD_Comm.GetSysOption("MachineType", out strValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.MachineType = strValue;
            }
            SysLogServer.WriteLog("获取机器类型");

            ret = STD_Comm.GetSysOption("~ZKFPVersion", out strValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.ZKFPVersion = strValue;
            }
            SysLogServer.WriteLog("获取指纹版本");

            // GetDeviceInfo returns integer settings selected by DeviceInfoCode, the counterpart
            // of SetDeviceInfo in STD_SetDeviceParam.
            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_MachineNo, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.MachineNumber = intValue;
            }
            SysLogServer.WriteLog("获取机器号");

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_RS232Baudrate, out intValue);
            if (ret >= RET_SUCCESS)
            {
                // The device reports an enum code, not a rate; each known code is turned into its
                // rate as text, which is later parsed back into Model.Baudrate.
                switch (intValue)
                {
                    case (int)RS232_Baudrate.R19200:
                        DevParam.RS232BaudRate = "19200";
                        break;
                    case (int)RS232_Baudrate.R2400:
                        DevParam.RS232BaudRate = "2400";
                        break;
                    case (int)RS232_Baudrate.R38400:
                        DevParam.RS232BaudRate = "38400";
                        break;
                    case (int)RS232_Baudrate.R4800:
                        DevParam.RS232BaudRate = "4800";
                        break;
                    case (int)RS232_Baudrate.R57600:
                        DevParam.RS232BaudRate = "57600";
                        break;
                    case (int)RS232_Baudrate.R9600:
                        DevParam.RS232BaudRate = "9600";
                        break;
                    case (int)RS232_Baudrate.R1200:
                        DevParam.RS232BaudRate = "1200";
                        break;
                    case (int)RS232_Baudrate.R115200:
                    // Any code not listed above, including R115200 itself, is reported as
                    // "115200".
                    default:
                        DevParam.RS232BaudRate = "115200";
                        break;
                }
            }
            SysLogServer.WriteLog("获取波特率");

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_FPMatch_1N, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.FP1_1Threshold = intValue;
            }
            SysLogServer.WriteLog("指纹1:1阈值");

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_FPMatch_N, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.FP1_NThreshold = intValue;
            }
            SysLogServer.WriteLog("指纹1:N阈值");

            ret = STD_Comm.GetSysOption("~FaceVThr", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    DevParam.Face1_1Threshold = intValue;
            }
            SysLogServer.WriteLog("获取人脸1:1阈值");

            ret = STD_Comm.GetSysOption("~FaceMThr", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    DevParam.Face1_NThreshold = intValue;
            }
            SysLogServer.WriteLog("获取人脸1:N阈值");

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_Only1v1, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.Only1_1Mode = intValue;
            }
            SysLogServer.WriteLog("只用1:1比对");

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_OnlyCheckCard, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.OnlyCheckCard = intValue;
            }
            SysLogServer.WriteLog("只验证号码卡");

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_MifireMustRegistered, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.MifireMustRegistered = intValue;
            }
            SysLogServer.WriteLog("Mifire卡必须注册");

            ret = STD_Comm.GetSysOption("~RFCardOn", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    DevParam.RFCardOn = intValue;
            }
            SysLogServer.WriteLog("RFCardOn");

            ret = STD_Comm.GetSysOption("~MIFARE", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    DevParam.Mifire = intValue;
            }
            SysLogServer.WriteLog("MIFARE");

            ret = STD_Comm.GetSysOption("~MIFAREID", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    DevParam.MifireId = intValue;
            }
            SysLogServer.WriteLog("MIFAREID");

            //**********************************************
            // tft
            //**********************************************
            if (DevParam.IsTFTMachine)
            {
                ret = STD_Comm.GetSysOption("FreeTime", out strValue);
                if (ret >= RET_SUCCESS)
                {
                    if (int.TryParse(strValue, out intValue))
                        DevParam.FreeTime = intValue;
                }
                SysLogServer.WriteLog("空闲设置");
            }
            else
            {
                ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_FreeOffKind, out intValue);
                if (ret >= RET_SUCCESS)
                {
                    DevParam.FreeType = intValue;
                }
                SysLogServer.WriteLog("空闲方式");

                ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_FreeOffSet, out intValue);
                if (ret >= RET_SUCCESS)
                {
                    DevParam.FreeTime = intValue;
                }
                SysLogServer.WriteLog("空闲时间");
            }

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_DateFormat, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.DateFormat = intValue;
            }
            SysLogServer.WriteLog("日期格式");

            ret = STD_Comm.GetSysOption("NoDisplayFun", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    DevParam.NoDisplayFun = intValue;
            }
            SysLogServer.WriteLog("NoDisplayFun");

            // The language is stored under a different option name depending on NoDisplayFun:
            // "NewVoice" when it is 1, "NewLng" otherwise. strValue first carries the name and is
            // then overwritten by the reply.
            strValue = DevParam.NoDisplayFun == 1 ? "NewVoice" : "NewLng";
            ret = STD_Comm.GetSysOption(strValue, out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    DevParam.UILanguage = intValue;
            }
            SysLogServer.WriteLog("语言");

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_VoiceOnKind, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.VoiceTipsOn = intValue;
            }
            SysLogServer.WriteLog("语音提示");

            ret = STD_Comm.GetSysOption("VRYVH", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                {
                    DevParam.VRYVH = intValue;
                }
            }
            SysLogServer.WriteLog("验证语音");

            ret = STD_Comm.GetSysOption("KeyPadBeep", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                {
                    DevParam.KeyPadBeep = intValue;
                }
            }
            SysLogServer.WriteLog("键盘语音");

            ret = STD_Comm.GetSysOption("TOMenu", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                {
                    DevParam.TOMenu = intValue;
                }
            }
            SysLogServer.WriteLog("菜单超时时间");

            ret = STD_Comm.GetSysOption("VOLUME", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                {
                    DevParam.VOLUME = intValue;
                }
            }
            SysLogServer.WriteLog("音量");

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_NetOn, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.NetOn = intValue;
            }
            SysLogServer.WriteLog("网络功能是否启用");

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_RS232On, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.RS232On = intValue;
            }
            SysLogServer.WriteLog("RS232功能是否启用");

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_RS485On, out intValue);
            if (ret >= RET_SUCCESS)
            {
                DevParam.RS485On = intValue;
            }
            SysLogServer.WriteLog("RS485功能是否启用");


            // The model always describes a panel with one door and one reader and no auxiliary
            // inputs or outputs, whatever the device reported.
            Model.acpanel_type = 1;
            Model.door_count = 1;
            Model.reader_count = 1;
            Model.aux_in_count = 0;
            Model.aux_out_count = 0;


            Model.platform = DevParam.Platform;
            Model.device_name = DevParam.DeviceName;

            // A CardFun of 1 marks the device as card-only; any other value, including a failed
            // read that left the default, gives 0.
            Model.IsOnlyRFMachine = DevParam.CardFun == 1 ? 1 : 0;
            Model.PinWidth = DevParam.PinWidth;
            Model.IsTFTMachine = DevParam.IsTFTMachine;

            Model.max_finger_count = DevParam.MaxUserFingerCount;
            // The casts to short are unchecked, so counts above 32767 would wrap to negative
            // values in the model.
            Model.fingercount = (short)DevParam.TemplateCount;
            Model.max_user_count = DevParam.MaxUserCount;
            Model.usercount = (short)DevParam.UserCount;
            Model.FirmwareVersion = DevParam.FirmVer;
            Model.sn = DevParam.SerialNumber;
            Model.CardFun = DevParam.CardFun;
            Model.FaceFunOn = DevParam.FaceFunOn;
            Model.IP = DevParam.IPAddress;
            Model.subnet_mask = DevParam.NetMask;
            Model.gateway = DevParam.GATEIPAddress;

            // A failed or non-numeric ZKFPVersion parse sets intValue to 0 through TryParse, so
            // FpVersion becomes 0 in that case.
            int.TryParse(DevParam.ZKFPVersion, out intValue);
            Model.FpVersion = intValue;
            // Card-only devices are given fingerprint version 0 whatever the option said.
            if (DevParam.CardFun == 1)
            {
                Model.FpVersion = 0;
            }

            Model.MachineNumber = DevParam.MachineNumber;

            // If the baud-rate read failed, RS232BaudRate was never set and TryParse yields 0 for
            // Baudrate.
            int.TryParse(DevParam.RS232BaudRate, out intValue);
            Model.Baudrate = intValue;
            Model.UserExtFmt = DevParam.UserExtFmt;


            Model.FP1_1Threshold = DevParam.FP1_1Threshold;
            Model.FP1_NThreshold = DevParam.FP1_NThreshold;
            Model.Face1_1Threshold = DevParam.Face1_1Threshold;
            Model.Face1_NThreshold = DevParam.Face1_NThreshold;
            Model.Only1_1Mode = DevParam.Only1_1Mode;
            Model.OnlyCheckCard = DevParam.OnlyCheckCard;
            Model.MifireMustRegistered = DevParam.MifireMustRegistered;
            Model.RFCardOn = DevParam.RFCardOn;
            Model.Mifire = DevParam.Mifire;
            Model.MifireId = DevParam.MifireId;

            Model.NetOn = DevParam.NetOn;
            Model.RS232On = DevParam.RS232On;
            Model.RS485On = DevParam.RS485On;

            Model.FreeType = DevParam.FreeType;
            Model.FreeTime = DevParam.FreeTime;

            Model.DateFormat = (short)DevParam.DateFormat;

            Model.NoDisplayFun = DevParam.NoDisplayFun;
            Model.UILanguage = (short)DevParam.UILanguage;
            Model.VoiceTipsOn = DevParam.VoiceTipsOn;
            Model.TOMenu = DevParam.TOMenu;
            Model.VOLUME = DevParam.VOLUME;
            Model.VRYVH = DevParam.VRYVH;
            Model.KeyPadBeep = DevParam.KeyPadBeep;

            // Holds the status of the last GetDeviceInfo call (RS485On), not of all reads.
            return ret;
        }



        /// <summary>
        /// Writes the editable settings from the model back to the device, in the same option names
        /// and DeviceInfo codes that STD_GetDeviceParam reads. Calls are not stopped by failures:
        /// every write is attempted, and since ret is overwritten each time, the returned status is
        /// that of the final RS485 write. Read-only values such as counts, platform and serial
        /// number are not written.
        /// </summary>
        public int STD_SetDeviceParam(Machines Model)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret = RET_SUCCESS;

            // Numeric model values are sent as decimal strings for SetSysOption and as integers
            // for SetDeviceInfo.
            ret = STD_Comm.SetSysOption("~ZKFPVersion", Model.FpVersion.ToString());
            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_FPMatch_1N, Model.FP1_1Threshold);
            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_FPMatch_N, Model.FP1_NThreshold);

            ret = STD_Comm.SetSysOption("~FaceVThr", Model.Face1_1Threshold.ToString());
            ret = STD_Comm.SetSysOption("~FaceMThr", Model.Face1_NThreshold.ToString());

            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_Only1v1, Model.Only1_1Mode);
            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_OnlyCheckCard, Model.OnlyCheckCard);
            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_MifireMustRegistered, Model.MifireMustRegistered);
            ret = STD_Comm.SetSysOption("~RFCardOn", Model.RFCardOn.ToString());
            ret = STD_Comm.SetSysOption("~MIFARE", Model.Mifire.ToString());
            ret = STD_Comm.SetSysOption("~MIFAREID", Model.MifireId.ToString());

            // Mirrors the read branch: the model's IsTFTMachine flag, not a fresh device query,
            // chooses which idle settings are written.
            if (Model.IsTFTMachine)
            {
                ret = STD_Comm.SetSysOption("FreeTime", Model.FreeTime.ToString());
            }
            else
            {
                ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_FreeOffKind, Model.FreeType);
                ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_FreeOffSet, Model.FreeTime);
            }

            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_DateFormat, Model.DateFormat);

            // The same NoDisplayFun rule as in the read chooses the option name, so a language
            // read from "NewVoice" is written back to "NewVoice".
            string _optName = Model.NoDisplayFun == 1 ? "NewVoice" : "NewLng";
            ret = STD_Comm.SetSysOption(_optName, Model.UILanguage.ToString());
            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_VoiceOnKind, Model.VoiceTipsOn);
            ret = STD_Comm.SetSysOption("VRYVH", Model.VRYVH.ToString());
            ret = STD_Comm.SetSysOption("KeyPadBeep", Model.KeyPadBeep.ToString());
            ret = STD_Comm.SetSysOption("TOMenu", Model.TOMenu.ToString());
            ret = STD_Comm.SetSysOption("VOLUME", Model.VOLUME.ToString());

            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_NetOn, Model.NetOn);
            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_RS232On, Model.RS232On);
            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_RS485On, Model.RS485On);

            return ret;
        }

        /// <summary>
        /// Reads the single door's lock and sensor options into an ObjDoorInfo for door 1 and
        /// copies them into objDoorParam. Each read is independent and a failure leaves that field
        /// at ObjDoorInfo's default; the returned status is that of the final SRBOn read.
        /// </summary>
        public int STD_GetDoorParam(AccDoor objDoorParam)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;


            int ret;
            int intValue;
            String strValue;
            ObjDoorInfo _LockPro = new ObjDoorInfo(DoorType.Door1);


            ret = RET_SUCCESS;

            ret = STD_Comm.GetSysOption("DSM", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                {
                    // Converts the device's sensor mode to the model's numbering by adding one and
                    // wrapping values above 2 to 0: device 0 becomes 1, 1 becomes 2 and 2 becomes
                    // 0. STD_SetDoorParam applies the inverse.
                    intValue += 1;
                    intValue = intValue > 2 ? 0 : intValue;

                    _LockPro.DoorSensorType = intValue;
                }
            }
            ret = STD_Comm.GetSysOption("ODD", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    _LockPro.DoorDetectortime = intValue;
            }

            ret = STD_Comm.GetSysOption("MasterState", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    _LockPro.DoorReaderIOState = intValue;
            }

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_LockDrivertime, out intValue);
            if (ret >= RET_SUCCESS)
            {
                _LockPro.DoorDrivertime = intValue;
            }


            ret = STD_Comm.GetSysOption("DoorSensorTimeout", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    _LockPro.DoorSensorTimeout = intValue;
            }

            ret = STD_Comm.GetSysOption("ERRTimes", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    _LockPro.ERRTimes = intValue;
            }

            ret = STD_Comm.GetSysOption("SRBOn", out strValue);
            if (ret >= RET_SUCCESS)
            {
                if (int.TryParse(strValue, out intValue))
                    _LockPro.SRBOn = intValue;
            }

            objDoorParam.door_sensor_status = _LockPro.DoorSensorType;
            objDoorParam.sensor_delay = _LockPro.DoorDetectortime;
            objDoorParam.readerIOState = _LockPro.DoorReaderIOState;
            objDoorParam.lock_delay = _LockPro.DoorDrivertime;
            // DoorIntertime is not read from the device here, so card_intervaltime receives
            // whatever value ObjDoorInfo's constructor gave it.
            objDoorParam.card_intervaltime = _LockPro.DoorIntertime;

            objDoorParam.DoorSensorTimeout = _LockPro.DoorSensorTimeout;
            objDoorParam.ERRTimes = _LockPro.ERRTimes;
            objDoorParam.SRBOn = _LockPro.SRBOn;
            return ret;
        }

        /// <summary>
        /// Writes the door settings read by STD_GetDoorParam; every write is attempted and the
        /// status of the final SRBOn write is returned.
        /// </summary>
        public int STD_SetDoorParam(AccDoor objDoorParam)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret = RET_SUCCESS;

            // Inverse of the read mapping: subtract one and wrap negatives to 2, so model 1
            // becomes 0, 2 becomes 1 and 0 becomes 2.
            int sensorType = objDoorParam.door_sensor_status - 1;
            sensorType = sensorType < 0 ? 2 : sensorType;


            ret = STD_Comm.SetSysOption("DSM", sensorType.ToString());

            ret = STD_Comm.SetSysOption("ODD", objDoorParam.sensor_delay.ToString());
            ret = STD_Comm.SetSysOption("MasterState", objDoorParam.readerIOState.ToString());
            // Lock drive time is a DeviceInfo integer, while the other door values are string
            // system options.
            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_LockDrivertime, objDoorParam.lock_delay);

            ret = STD_Comm.SetSysOption("DoorSensorTimeout", objDoorParam.DoorSensorTimeout.ToString());
            ret = STD_Comm.SetSysOption("ERRTimes", objDoorParam.ERRTimes.ToString());
            ret = STD_Comm.SetSysOption("SRBOn", objDoorParam.SRBOn.ToString());

            return ret;
        }

        /// <summary>
        /// Reads the output and input Wiegand settings, stopping at the first failed read and
        /// returning its status. Values are collected in a local object and copied into WiegandFmt
        /// only at the end, so the caller receives either null or a fully read result, never a
        /// partly filled one.
        /// </summary>
        public int STD_GetWiegandFmt(out STD_WiegandFmt WiegandFmt)
        {
            int ret = RET_SUCCESS;
            int intValue;
            bool isTFT;
            String strValue;
            STD_WiegandFmt _stdWiegandFmt = new STD_WiegandFmt();

            ret = RET_SUCCESS;

            // Set before the init check so the out parameter is null on every early return.
            WiegandFmt = null;

            if (STD_Comm == null)
                return ErrNotInitialized;

            ret = STD_Comm.GetSysOption("WiegandFmt", out strValue);
            if (ret < RET_SUCCESS)
                return ret;
            _stdWiegandFmt.OutWiegandFmt = strValue;


            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_SID_Len, out intValue);
            if (ret < RET_SUCCESS)
                return ret;
            _stdWiegandFmt.OutFailureId = intValue;

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_Region_Len, out intValue);
            if (ret < RET_SUCCESS)
                return ret;
            _stdWiegandFmt.OutAreaCode = intValue;

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_WGDelayTime, out intValue);
            if (ret < RET_SUCCESS)
                return ret;
            _stdWiegandFmt.OutPulseInterval = intValue;

            ret = STD_Comm.GetDeviceInfo(DeviceInfoCode.Device_WGPulsewidth, out intValue);
            if (ret < RET_SUCCESS)
                return ret;
            _stdWiegandFmt.OutPulseWidth = intValue;


            // TFT devices keep the output content under "WiegandOutType", others under
            // "WiegandID". If the TFT query itself fails, both reads are skipped and OutContent
            // stays at its default.
            if (STD_Comm.IsTFTMachine(out isTFT) >= RET_SUCCESS)
            {
                if (isTFT)
                {
                    ret = STD_Comm.GetSysOption("WiegandOutType", out strValue);
                    if (ret < RET_SUCCESS)
                        return ret;
                }
                else
                {
                    ret = STD_Comm.GetSysOption("WiegandID", out strValue);
                    if (ret < RET_SUCCESS)
                        return ret;
                }
                // TryParse leaves 0 when the reply is not numeric; the read's success was already
                // checked above, so a non-numeric reply is not treated as an error.
                int.TryParse(strValue, out intValue);
                _stdWiegandFmt.OutContent = intValue;
            }


            ret = STD_Comm.GetSysOption("ExtWiegandInFmt", out strValue);
            if (ret < RET_SUCCESS)
                return ret;
            _stdWiegandFmt.InWiegandFmt = strValue;


            ret = STD_Comm.GetSysOption("ExtWGInBitsCount", out strValue);
            if (ret < RET_SUCCESS)
                return ret;
            int.TryParse(strValue, out intValue);
            _stdWiegandFmt.InBitCount = intValue;


            ret = STD_Comm.GetSysOption("ExtWGInPulseWidth", out strValue);
            if (ret < RET_SUCCESS)
                return ret;
            int.TryParse(strValue, out intValue);
            _stdWiegandFmt.InPulseWidth = intValue;


            ret = STD_Comm.GetSysOption("ExtWGInPulseInterval", out strValue);
            if (ret < RET_SUCCESS)
                return ret;
            int.TryParse(strValue, out intValue);
            _stdWiegandFmt.InPulseInterval = intValue;


            ret = STD_Comm.GetSysOption("WiegandInType", out strValue);
            if (ret < RET_SUCCESS)
                return ret;
            int.TryParse(strValue, out intValue);
            _stdWiegandFmt.InContent = intValue;


            // A fresh object is filled from the local copy, field by field, only after every read
            // has succeeded.
            WiegandFmt = new STD_WiegandFmt();
            WiegandFmt.InBitCount = _stdWiegandFmt.InBitCount;
            WiegandFmt.InContent = _stdWiegandFmt.InContent;
            WiegandFmt.InPulseInterval = _stdWiegandFmt.InPulseInterval;
            WiegandFmt.InPulseWidth = _stdWiegandFmt.InPulseWidth;
            WiegandFmt.InWiegandFmt = _stdWiegandFmt.InWiegandFmt;

            WiegandFmt.OutAreaCode = _stdWiegandFmt.OutAreaCode;
            WiegandFmt.OutContent = _stdWiegandFmt.OutContent;
            WiegandFmt.OutFailureId = _stdWiegandFmt.OutFailureId;
            WiegandFmt.OutPulseInterval = _stdWiegandFmt.OutPulseInterval;
            WiegandFmt.OutPulseWidth = _stdWiegandFmt.OutPulseWidth;
            WiegandFmt.OutWiegandFmt = _stdWiegandFmt.OutWiegandFmt;

            return ret;
        }

        /// <summary>
        /// Writes the Wiegand settings in the same order as STD_GetWiegandFmt reads them and stops
        /// at the first failure. Writes already made before a failure stay on the device, so a
        /// failed call can leave the settings partly updated.
        /// </summary>
        public int STD_SetWiegandFmt(STD_WiegandFmt WiegandFmt)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret = RET_SUCCESS;
            bool isTFT;


            ret = STD_Comm.SetSysOption("WiegandFmt", WiegandFmt.OutWiegandFmt);
            if (ret < RET_SUCCESS)
                return ret;

            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_SID_Len, WiegandFmt.OutFailureId);
            if (ret < RET_SUCCESS)
                return ret;

            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_Region_Len, WiegandFmt.OutAreaCode);
            if (ret < RET_SUCCESS)
                return ret;

            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_WGDelayTime, WiegandFmt.OutPulseInterval);
            if (ret < RET_SUCCESS)
                return ret;

            ret = STD_Comm.SetDeviceInfo(DeviceInfoCode.Device_WGPulsewidth, WiegandFmt.OutPulseWidth);
            if (ret < RET_SUCCESS)
                return ret;


            // Uses the live device's TFT flag to choose between "WiegandOutType" and "WiegandID";
            // if that query fails, OutContent is not written and the remaining input settings
            // still are.
            if (STD_Comm.IsTFTMachine(out isTFT) >= RET_SUCCESS)
            {
                if (isTFT)
                {
                    ret = STD_Comm.SetSysOption("WiegandOutType", WiegandFmt.OutContent.ToString());
                    if (ret < RET_SUCCESS)
                        return ret;
                }
                else
                {
                    ret = STD_Comm.SetSysOption("WiegandID", WiegandFmt.OutContent.ToString());
                    if (ret < RET_SUCCESS)
                        return ret;
                }
            }

            ret = STD_Comm.SetSysOption("ExtWiegandInFmt", WiegandFmt.InWiegandFmt);
            if (ret < RET_SUCCESS)
                return ret;


            ret = STD_Comm.SetSysOption("ExtWGInBitsCount", WiegandFmt.InBitCount.ToString());
            if (ret < RET_SUCCESS)
                return ret;


            ret = STD_Comm.SetSysOption("ExtWGInPulseWidth", WiegandFmt.InPulseWidth.ToString());
            if (ret < RET_SUCCESS)
                return ret;


            ret = STD_Comm.SetSysOption("ExtWGInPulseInterval", WiegandFmt.InPulseInterval.ToString());
            if (ret < RET_SUCCESS)
                return ret;


            ret = STD_Comm.SetSysOption("WiegandInType", WiegandFmt.InContent.ToString());
            if (ret < RET_SUCCESS)
                return ret;


            return ret;
        }

        /// <summary>
        /// A null dateTime is passed straight through to STDDevComm.SetDeviceTime, which decides
        /// what time to use in that case.
        /// </summary>
        public int STD_SetDeviceTime(DateTime? dateTime = null)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.SetDeviceTime(dateTime);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Passes the address text to the device unchanged; no format check is made here.
        /// </summary>
        public int STD_SetIpAddress(String IP)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.SetDeviceIP(IP);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        public int STD_SetSubnetMask(String SubnetMask, bool EffectiveImmediately = true)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            // EffectiveImmediately is forwarded to SetSysOption; it defaults to true.
            ret = STD_Comm.SetSysOption("NetMask", SubnetMask, EffectiveImmediately);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        public int STD_SetGateWay(String GateWay, bool EffectiveImmediately = true)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            // Same pattern as STD_SetSubnetMask, using the "GATEIPAddress" option that
            // STD_GetDeviceParam reads.
            ret = STD_Comm.SetSysOption("GATEIPAddress", GateWay, EffectiveImmediately);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        public int STD_SetDeviceCommPwd(int Pwd)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.SetDeviceCommPwd(Pwd);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// count is set to 0 first so it has a value on ErrNotInitialized; otherwise
        /// GetDeviceStatus fills it for the given status code.
        /// </summary>
        public int STD_GetRecordCount(MachineDataStatusCode code, out int count)
        {
            count = 0;

            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.GetDeviceStatus(code, out count);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Writes one integer setting by code and returns the device's status, ErrNotInitialized
        /// before InitDevice.
        /// </summary>
        public int STD_SetDeviceInfo(DeviceInfoCode code, int value)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.SetDeviceInfo(code, value);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Forwards directly to STDDevComm without the ErrNotInitialized check other members make,
        /// so InitDevice must have run before this is called.
        /// </summary>
        public int STD_GetAllTransaction(out List<ObjTransAction> lstTransaction)
        {
            return STD_Comm.GetAllTransaction(out lstTransaction);
        }

        /// <summary>
        /// Clears the device's transaction log through STDDevComm.ClearGLog and returns its status.
        /// </summary>
        public int STD_ClearGLog()
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.ClearGLog();
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }



        /// <summary>
        /// Converts a UserInfo into the device's ObjUser, replacing null card numbers and passwords
        /// with empty strings so the device never receives null text.
        /// </summary>
        private ObjUser User2DevUser(UserInfo userInfo)
        {
            ObjUser result = new ObjUser();
            result.Id = userInfo.UserId.ToString();
            result.Pin = userInfo.BadgeNumber;
            result.Name = userInfo.Name;
            result.CardNo = userInfo.CardNo;
            result.Privilege = userInfo.Privilege;
            if (string.IsNullOrEmpty(result.CardNo))
            {
                result.CardNo = string.Empty;
            }
            // Which stored password is sent depends on the global AccCommon.IsECardTong flag:
            // MVerifyPass when it is 1, PassWord otherwise.
            if (AccCommon.IsECardTong == 1)
            {
                result.Password = userInfo.MVerifyPass;
            }
            else
            {
                result.Password = userInfo.PassWord;
            }
            if (string.IsNullOrEmpty(result.Password))
            {
                result.Password = string.Empty;
            }
            result.Group = userInfo.MorecardGroupId.ToString();

            // Validity dates are sent only when both ends are set, formatted as year plus
            // two-digit month and day; for example 2 March gives "MMdd" parts "03" and "02". If
            // either end is missing, both are sent empty.
            if (userInfo.AccStartDate != null && userInfo.AccEndDate != null)
            {
                DateTime dtStart = userInfo.AccStartDate.Value;
                result.StartTime = dtStart.Year.ToString() + dtStart.Month.ToString("00") + dtStart.Day.ToString("00");
                DateTime dtEnd = userInfo.AccEndDate.Value;
                result.EndTime = dtEnd.Year.ToString() + dtEnd.Month.ToString("00") + dtEnd.Day.ToString("00");
            }
            else
            {
                result.StartTime = string.Empty;
                result.EndTime = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Reads all users from the device and converts them to UserInfo. lstUser is created before
        /// any check, so callers always get a list, empty on failure.
        /// </summary>
        public int STD_GetAllUserInfo(out List<UserInfo> lstUser)
        {
            lstUser = new List<UserInfo>();

            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;


            List<ObjUser> UserList;

            ret = STD_Comm.GetAllUserInfo(out UserList);
            if (ret < RET_SUCCESS)
                return ret;

            UserInfo userInfo;
            ObjUser userItem;
            for (int i = 0; i < UserList.Count; i++)
            {
                userItem = UserList[i];

                userInfo = new UserInfo();
                userInfo.BadgeNumber = userItem.Pin;
                userInfo.Name = userItem.Name;
                userInfo.PassWord = userItem.Password;
                userInfo.Privilege = userItem.Privilege;
                userInfo.CardNo = userItem.CardNo;
                // A user with a blank name is given its PIN as the name, so every returned user
                // has a displayable name.
                if (userItem.Name == null || userItem.Name.Trim() == "")
                {
                    userInfo.Name = userItem.Pin;
                }
                // A card number of "0" is treated the same as no card and stored as an empty
                // string.
                if (userItem.CardNo == null || userItem.CardNo.Trim() == "" || userItem.CardNo.Trim() == "0")
                {
                    userInfo.CardNo = "";
                }
                lstUser.Add(userInfo);
            }


            return ret;
        }

        /// <summary>
        /// Converts every UserInfo through User2DevUser and sends them in one call, together with
        /// the mapping from group ids to device group numbers that STD_SetUnlockGroup returns.
        /// </summary>
        public int STD_SetUserInfo(List<UserInfo> lstUser, Dictionary<int, int> dicPullGroupId_StdGroupId)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret = RET_SUCCESS;
            ObjUser objUser;
            UserInfo userItem;
            List<ObjUser> UserList = new List<ObjUser>();
            for (int i = 0; i < lstUser.Count; i++)
            {
                userItem = lstUser[i];
                objUser = User2DevUser(userItem);
                UserList.Add(objUser);
            }
            ret = STD_Comm.SetUserInfo(UserList, dicPullGroupId_StdGroupId);

            return ret;
        }

        /// <summary>
        /// Passes the user-number-to-verify-mode mapping straight to SetUserInfoEx and returns its
        /// status.
        /// </summary>
        public int STD_SetUserVerifyMode(Dictionary<int, int> dicUserNo_VerifyMode)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret = RET_SUCCESS;
            ret = STD_Comm.SetUserInfoEx(dicUserNo_VerifyMode);

            return ret;
        }

        /// <summary>
        /// Users are converted through User2DevUser before deletion, so the same fields are built
        /// as when they were uploaded.
        /// </summary>
        public int STD_DeleteUserInfo(List<UserInfo> lstUser)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret = RET_SUCCESS;
            ObjUser objUser;
            UserInfo item;

            List<ObjUser> UserList = new List<ObjUser>();

            for (int i = 0; i < lstUser.Count; i++)
            {
                item = lstUser[i];
                objUser = User2DevUser(item);
                UserList.Add(objUser);
            }

            ret = STD_Comm.DeleteUserInfo(UserList);

            return ret;
        }

        /// <summary>
        /// Clears all users on the device and returns the status; it does not touch templates or
        /// access rights.
        /// </summary>
        public int STD_ClearUser()
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.ClearUser();
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        /// <summary>
        /// Converts a stored fingerprint Template into the device's ObjTemplateV10, choosing which
        /// stored template bytes to encode by the device's fingerprint version.
        /// </summary>
        private ObjTemplateV10 Template2DevTemplate(Template template)
        {
            ObjTemplateV10 result = new ObjTemplateV10();
            // Keeps only the low four bits of the finger id, so 21 becomes 5 and 10 stays 10.
            result.FingerID = (FingerType)(template.FINGERID & 15);
            result.Pin = template.Pin;

            // Valid values 1 and 3 are passed through as their ValidType; any other value becomes
            // NormalFinger.
            switch (template.Valid)
            {
                case 1:
                case 3:
                    result.Valid = (ValidType)template.Valid;
                    break;
                default:
                    result.Valid = ValidType.NormalFinger;
                    break;
            }

            // Version 10 devices receive TEMPLATE4, all others TEMPLATE3, as Base64 text. If the
            // chosen field is null, Template is left unset.
            int fpVersion = STD_Comm.Device.FPVersion;
            if (fpVersion == 10)
            {
                if (template.TEMPLATE4 != null)
                {
                    result.Template = Convert.ToBase64String(template.TEMPLATE4);
                }
            }
            else
            {
                if (template.TEMPLATE3 != null)
                {
                    result.Template = Convert.ToBase64String(template.TEMPLATE3);
                }
            }

            return result;
        }

        /// <summary>
        /// Reads one user's finger template. Template stays null when the device returns nothing or
        /// when the call fails.
        /// </summary>
        public int STD_GetUserFpTemplate(int Pin, int FingerId, out Template Template)
        {
            Template = null;

            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret = RET_SUCCESS;

            ObjTemplateV10 _stdTemplate = null;

            ret = STD_Comm.GetUserFPTemplate(Pin, FingerId, out _stdTemplate);
            if (ret < RET_SUCCESS)
                return ret;

            if (_stdTemplate != null)
            {
                Template = new Template();

                Template.FINGERID = (int)_stdTemplate.FingerID;
                // Maps ValidType back to a numeric flag: NormalFinger gives 1, DuressFinger gives
                // 3 and anything else 0. Valid is set to the same number.
                Template.Flag = (short)(_stdTemplate.Valid == ValidType.NormalFinger ? 1 :
                             _stdTemplate.Valid == ValidType.DuressFinger ? 3 : 0);
                Template.Valid = Template.Flag;

                // The same Base64 text is decoded into TempPlate and also into the
                // version-specific field, so both hold identical bytes.
                Template.TempPlate = Convert.FromBase64String(_stdTemplate.Template);

                int fpVersion = STD_Comm.Device.FPVersion;
                if (fpVersion == 10)
                {
                    Template.TEMPLATE4 = Convert.FromBase64String(_stdTemplate.Template);
                }
                else
                {
                    Template.TEMPLATE3 = Convert.FromBase64String(_stdTemplate.Template);
                }


                Template.Pin = _stdTemplate.Pin;
            }

            return ret;
        }

        /// <summary>
        /// Reads every user's fingerprint template; lstTemplate is always a list, empty on failure.
        /// </summary>
        public int STD_GetAllUserTemplate(out List<Template> lstTemplate)
        {
            lstTemplate = new List<Template>();

            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;


            List<ObjTemplateV10> TemplateList;

            ret = STD_Comm.GetAllUserFPTemplate(out TemplateList);
            if (ret < RET_SUCCESS)
                return ret;

            Template template;
            ObjTemplateV10 stdTemplate;
            for (int i = 0; i < TemplateList.Count; i++)
            {
                stdTemplate = TemplateList[i];

                template = new Template();
                template.FINGERID = (int)stdTemplate.FingerID;
                template.Flag = (short)(stdTemplate.Valid == ValidType.NormalFinger ? 1 : 
                    stdTemplate.Valid == ValidType.DuressFinger ? 3 : 0);
                template.Valid = template.Flag;
                
                template.TempPlate = Convert.FromBase64String(stdTemplate.Template);

                // The fingerprint version is read per item but comes from the same device each
                // time, so every template lands in the same TEMPLATE4 or TEMPLATE3 field.
                int fpVersion = STD_Comm.Device.FPVersion;
                if (fpVersion == 10)
                {
                    template.TEMPLATE4 = Convert.FromBase64String(stdTemplate.Template);
                }
                else
                {
                    template.TEMPLATE3 = Convert.FromBase64String(stdTemplate.Template);
                }
                

                template.Pin = stdTemplate.Pin;

                lstTemplate.Add(template);
            }


            return ret;
        }


        /// <summary>
        /// Uploads templates after converting each with Template2DevTemplate.
        /// </summary>
        public int STD_SetUserFPTemplate(List<Template> lstTemplate)
        {
            // A null or empty list returns success at once, before the init check, so no device
            // call is made.
            if (lstTemplate == null || lstTemplate.Count <= 0)
                return RET_SUCCESS;

            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret = RET_SUCCESS;

            ret = STD_Comm.SetUserFPTemplate(lstTemplate.ConvertAll(Template2DevTemplate));
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Deletes templates of the given users; users are converted through User2DevUser so the
        /// device receives ObjUser records.
        /// </summary>
        public int STD_DeleteUserFPTemplate(List<UserInfo> lstUser)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret = RET_SUCCESS;
            ObjUser objUser;
            UserInfo item;

            List<ObjUser> UserList = new List<ObjUser>();

            for (int i = 0; i < lstUser.Count; i++)
            {
                item = lstUser[i];
                objUser = User2DevUser(item);
                UserList.Add(objUser);
            }

            ret = STD_Comm.DeleteUserFPTemplate(UserList);

            return ret;
        }

        /// <summary>
        /// Clears every fingerprint template on the device and returns the status.
        /// </summary>
        public int STD_ClearUserFPTemplate()
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret = RET_SUCCESS;

            ret = STD_Comm.ClearFPTemplate();
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Reads all face templates; lstFaceTemplate is always a list, empty on failure.
        /// </summary>
        public int STD_GetAllUserFaceTemplate(out List<FaceTemp> lstFaceTemplate)
        {
            lstFaceTemplate = new List<FaceTemp>();

            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            List<ObjFaceTemp> FaceList;

            ret = STD_Comm.GetAllUserFaceTemplate(out FaceList);
            if (ret < RET_SUCCESS)
                return ret;

            FaceTemp aFace;
            ObjFaceTemp objFace;
            for (int i = 0; i < FaceList.Count; i++)
            {
                objFace = FaceList[i];

                aFace = new FaceTemp();
                aFace.ActiveTime = objFace.ActiveTime;
                aFace.FaceId = objFace.FaceID;
                // long.Parse throws a FormatException if the device returns a non-numeric PIN,
                // which aborts the whole read.
                aFace.Pin = long.Parse(objFace.Pin);
                aFace.Reserve = objFace.Reserved;
                aFace.Size = objFace.Size;
                aFace.Template = Convert.FromBase64String(objFace.Face);
                aFace.Valid = objFace.Valid;
                aFace.VFCOUNT = objFace.VfCount;

                // Every face read from this device is tagged as the ZK face type, which the set
                // and delete methods filter on.
                aFace.FaceType = (byte)FaceType.ZK;

                lstFaceTemplate.Add(aFace);
            }


            return ret;
        }

        /// <summary>
        /// Only faces tagged with the ZK face type are sent; others are skipped without error. The
        /// list is still passed to the device when filtering leaves it empty.
        /// </summary>
        public int STD_SetUserFaceTemplate(List<FaceTemp> lstTemplate)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ObjFaceTemp objFace;
            FaceTemp item;

            List<ObjFaceTemp> templist = new List<ObjFaceTemp>();

            for (int i = 0; i < lstTemplate.Count; i++)
            {
                // Faces of other types would not match the device's format, so they are left out.
                if (lstTemplate[i].FaceType != (byte)FaceType.ZK)
                    continue;

                item = lstTemplate[i];
                objFace = new ObjFaceTemp();

                objFace.ActiveTime = item.ActiveTime;
                objFace.FaceID = item.FaceId;
                objFace.Pin = item.Pin.ToString();
                objFace.Reserved = item.Reserve;
                objFace.Size = item.Size;
                objFace.Face = Convert.ToBase64String(item.Template);
                objFace.Valid = item.Valid;
                objFace.VfCount = item.VFCOUNT;

                templist.Add(objFace);
            }

            ret = STD_Comm.SetUserFaceTemplate(templist);

            return ret;
        }

        /// <summary>
        /// Builds the same ObjFaceTemp records as STD_SetUserFaceTemplate, with the same ZK-type
        /// filter, and passes them to DeleteUserFaceTemplate.
        /// </summary>
        public int STD_DeleteUserFaceTemplate(List<FaceTemp> lstFaceTemplate)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ObjFaceTemp objFace;
            FaceTemp item;

            List<ObjFaceTemp> templist = new List<ObjFaceTemp>();

            for (int i = 0; i < lstFaceTemplate.Count; i++)
            {
                if (lstFaceTemplate[i].FaceType != (byte)FaceType.ZK)
                    continue;

                item = lstFaceTemplate[i];
                objFace = new ObjFaceTemp();

                objFace.ActiveTime = item.ActiveTime;
                objFace.FaceID = item.FaceId;
                objFace.Pin = item.Pin.ToString();
                objFace.Reserved = item.Reserve;
                objFace.Size = item.Size;
                objFace.Face = Convert.ToBase64String(item.Template);
                objFace.Valid = item.Valid;
                objFace.VfCount = item.VFCOUNT;

                templist.Add(objFace);
            }

            ret = STD_Comm.DeleteUserFaceTemplate(templist);

            return ret;
        }

        /// <summary>
        /// Clears all face templates; the status is returned without the "&lt; RET_SUCCESS" check
        /// used elsewhere, with the same result.
        /// </summary>
        public int STD_ClearUserFaceTemplate()
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.ClearFaceTemplate();

            return ret;
        }

        /// <summary>
        /// Returns start and end as "HHmm" joined, e.g. 08:00 to 17:30 gives "08001730". When the
        /// hour and minute parts of the difference are both zero or negative (equal times, for
        /// example) it returns a single space, which marks an empty day for the caller.
        /// </summary>
        private string GetTimeZoneString(DateTime StartDate, DateTime EndDate)
        {
            TimeSpan ts = EndDate - StartDate;
            if (ts.Hours <= 0 && ts.Minutes <= 0)
                return " ";
            else
                return StartDate.ToString("HHmm") + EndDate.ToString("HHmm");
        }

        /// <summary>
        /// Builds the device time zones: outer key is the source time-segment id (1 for the 24/7
        /// entry, 0 for the holiday entry), inner key a new device time-zone id, value seven
        /// "HHmmHHmm" day spans from Sunday to Saturday. Ids count up from 1, and the highest id
        /// assigned is returned so callers can check the device's limit. Every start and end used
        /// must have a value, as .Value is read on each.
        /// </summary>
        private int GetSTDAloneSDKTimeZoneDic(List<AccTimeseg> lstTimeZone, out Dictionary<int, Dictionary<int, string>> DicTimeZone, bool GenerateHolidayTZ, out int HolidayTZId)
        {
            int tzId = 0;
            DicTimeZone = new Dictionary<int, Dictionary<int, string>>();
            HolidayTZId = 0;

            AccTimeseg aTZ;
            StringBuilder sb;
            Dictionary<int, string> dic = new Dictionary<int, string>();
            //Create 24/7
            dic.Add(1, "00002359000023590000235900002359000023590000235900002359");
            tzId = tzId + 1;
            DicTimeZone.Add(1, dic);

            for (int i = 0; i < lstTimeZone.Count; i++)
            {
                aTZ = lstTimeZone[i];
                sb = new StringBuilder();
                // Each of the three spans of a time segment becomes one candidate zone, built day
                // by day from Sunday.
                sb.Append(GetTimeZoneString(aTZ.sunday_start1.Value, aTZ.sunday_end1.Value));
                sb.Append(GetTimeZoneString(aTZ.monday_start1.Value, aTZ.monday_end1.Value));
                sb.Append(GetTimeZoneString(aTZ.tuesday_start1.Value, aTZ.tuesday_end1.Value));
                sb.Append(GetTimeZoneString(aTZ.wednesday_start1.Value, aTZ.wednesday_end1.Value));
                sb.Append(GetTimeZoneString(aTZ.thursday_start1.Value, aTZ.thursday_end1.Value));
                sb.Append(GetTimeZoneString(aTZ.friday_start1.Value, aTZ.friday_end1.Value));
                sb.Append(GetTimeZoneString(aTZ.saturday_start1.Value, aTZ.saturday_end1.Value));

                // A span that is empty on all seven days trims to nothing and creates no zone.
                if (!string.IsNullOrEmpty(sb.ToString().Trim()))
                {
                    // Later spans of the same time segment are added to that segment's existing
                    // inner dictionary, so one segment can own up to three device ids.
                    if (DicTimeZone.ContainsKey(aTZ.id))
                    {
                        dic = DicTimeZone[aTZ.id];
                    }
                    else
                    {
                        dic = new Dictionary<int, string>();
                    }
                    tzId = tzId + 1;
                    // Each single-space marker becomes "00000000". For example, a span used Monday
                    // to Friday from 08:00 to 17:00 becomes "00000000", then "08001700" five
                    // times, then "00000000".
                    dic.Add(tzId, sb.ToString().Replace(" ", "00000000"));
                    if (DicTimeZone.ContainsKey(aTZ.id))
                    {
                        DicTimeZone[aTZ.id] = dic;
                    }
                    else
                    {
                        DicTimeZone.Add(aTZ.id, dic);
                    }
                }

                sb = new StringBuilder();
                sb.Append(GetTimeZoneString(aTZ.sunday_start2.Value, aTZ.sunday_end2.Value));
                sb.Append(GetTimeZoneString(aTZ.monday_start2.Value, aTZ.monday_end2.Value));
                sb.Append(GetTimeZoneString(aTZ.tuesday_start2.Value, aTZ.tuesday_end2.Value));
                sb.Append(GetTimeZoneString(aTZ.wednesday_start2.Value, aTZ.wednesday_end2.Value));
                sb.Append(GetTimeZoneString(aTZ.thursday_start2.Value, aTZ.thursday_end2.Value));
                sb.Append(GetTimeZoneString(aTZ.friday_start2.Value, aTZ.friday_end2.Value));
                sb.Append(GetTimeZoneString(aTZ.saturday_start2.Value, aTZ.saturday_end2.Value));

                if (!string.IsNullOrEmpty(sb.ToString().Trim()))
                {
                    if (DicTimeZone.ContainsKey(aTZ.id))
                    {
                        dic = DicTimeZone[aTZ.id];
                    }
                    else
                    {
                        dic = new Dictionary<int, string>();
                    }
                    tzId = tzId + 1;
                    dic.Add(tzId, sb.ToString().Replace(" ", "00000000"));
                    if (DicTimeZone.ContainsKey(aTZ.id))
                    {
                        DicTimeZone[aTZ.id] = dic;
                    }
                    else
                    {
                        DicTimeZone.Add(aTZ.id, dic);
                    }
                }

                sb = new StringBuilder();
                sb.Append(GetTimeZoneString(aTZ.sunday_start3.Value, aTZ.sunday_end3.Value));
                sb.Append(GetTimeZoneString(aTZ.monday_start3.Value, aTZ.monday_end3.Value));
                sb.Append(GetTimeZoneString(aTZ.tuesday_start3.Value, aTZ.tuesday_end3.Value));
                sb.Append(GetTimeZoneString(aTZ.wednesday_start3.Value, aTZ.wednesday_end3.Value));
                sb.Append(GetTimeZoneString(aTZ.thursday_start3.Value, aTZ.thursday_end3.Value));
                sb.Append(GetTimeZoneString(aTZ.friday_start3.Value, aTZ.friday_end3.Value));
                sb.Append(GetTimeZoneString(aTZ.saturday_start3.Value, aTZ.saturday_end3.Value));

                if (!string.IsNullOrEmpty(sb.ToString().Trim()))
                {
                    if (DicTimeZone.ContainsKey(aTZ.id))
                    {
                        dic = DicTimeZone[aTZ.id];
                    }
                    else
                    {
                        dic = new Dictionary<int, string>();
                    }
                    tzId = tzId + 1;
                    dic.Add(tzId, sb.ToString().Replace(" ", "00000000"));
                    if (DicTimeZone.ContainsKey(aTZ.id))
                    {
                        DicTimeZone[aTZ.id] = dic;
                    }
                    else
                    {
                        DicTimeZone.Add(aTZ.id, dic);
                    }
                }

                // A time segment with all three spans empty still gets one all-zero zone, so every
                // input id has an entry that later lookups can find.
                if (!DicTimeZone.ContainsKey(aTZ.id))
                {
                    sb = new StringBuilder();
                    sb.Append("00000000");
                    sb.Append("00000000");
                    sb.Append("00000000");
                    sb.Append("00000000");
                    sb.Append("00000000");
                    sb.Append("00000000");
                    sb.Append("00000000");
                    tzId = tzId + 1;
                    dic = new Dictionary<int, string>();
                    dic.Add(tzId, sb.ToString());
                    DicTimeZone.Add(aTZ.id, dic);
                }

            }
            // Scans the segments from last to first and takes the first non-empty first holiday
            // span it finds; that span is repeated for all seven days as one extra zone.
            if (GenerateHolidayTZ)
            {
                string tz = "";
                for (int i = lstTimeZone.Count - 1; i >= 0; i--)
                {
                    aTZ = lstTimeZone[i];
                    tz = GetTimeZoneString(aTZ.holidaytype1_start1.Value, aTZ.holidaytype1_end1.Value);
                    if (!string.IsNullOrEmpty(tz.Trim()))
                    {
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(tz.Trim()))
                {
                    sb = new StringBuilder();
                    sb.Append(tz);
                    sb.Append(tz);
                    sb.Append(tz);
                    sb.Append(tz);
                    sb.Append(tz);
                    sb.Append(tz);
                    sb.Append(tz);
                    tzId = tzId + 1;
                    HolidayTZId = tzId;
                    dic = new Dictionary<int, string>();
                    dic.Add(tzId, sb.ToString());
                    // HolidayTZId stays 0 when no non-empty holiday span exists, and no key 0
                    // entry is added in that case.
                    DicTimeZone.Add(HolidayTZIndex, dic);
                }
            }
            // For example, the 24/7 zone plus one segment with two non-empty spans and a holiday
            // zone gives ids 1 to 4 and returns 4.
            return tzId;
        }

        /// <summary>
        /// Builds and writes the time zones, then user time zones, holidays and, for the first
        /// door, the group settings. The order matters: user and group settings refer to the device
        /// ids assigned while building the time zones. The three writes before the group step stop
        /// the method on failure.
        /// </summary>
        public int STD_SetUserTimeZone(List<ObjUserAuthorize> lstAuthorize, List<AccTimeseg> lstTimeZone, List<AccHolidays> lstHoliday, List<AccDoor> lstDoor)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret = RET_SUCCESS;
            int allTZCount = 0;

            int HolidayTZId;
            Dictionary<int, Dictionary<int, string>> dicTimeZone;
            // A holiday zone is generated only when at least one holiday is supplied.
            allTZCount = GetSTDAloneSDKTimeZoneDic(lstTimeZone, out dicTimeZone,
                lstHoliday != null && lstHoliday.Count > 0, out HolidayTZId);
            // The device holds at most 50 time zones; more raises an ArgumentException with a
            // localised message instead of returning a status code.
            if (allTZCount > 50)
            {
                throw new ArgumentException(ShowMsgInfos.GetInfo("TimeZonesOutOfCount", "时间段数量最多50组"));
            }
            ret = STD_Comm.SetTimeZone(dicTimeZone);
            if (ret < RET_SUCCESS)
                return ret;

            ret = STD_Comm.SetUserTimeZone(lstAuthorize, dicTimeZone);
            if (ret < RET_SUCCESS)
                return ret;

            // HolidayTZId is 0 when no holiday zone was built.
            ret = STD_Comm.SetHoliday(lstHoliday, HolidayTZId);
            if (ret < RET_SUCCESS)
                return ret;

            // Group settings are written only when the first door's lock_active_id is one of the
            // time-segment ids turned into zones; other doors in the list are ignored.
            if (lstDoor != null && lstDoor.Count > 0 && dicTimeZone.ContainsKey(lstDoor[0].lock_active_id))
            {
                int[] tzIds;
                int thirdTZId = 0;
                int secondTZId = 0;
                int firstTZId = 0;
                int i = 0;
                // Up to three of that segment's device ids are taken in the dictionary's key
                // enumeration order; unused slots stay 0, and ids beyond the third are ignored.
                tzIds = new int[(dicTimeZone[lstDoor[0].lock_active_id]).Keys.Count];
                dicTimeZone[lstDoor[0].lock_active_id].Keys.CopyTo(tzIds, 0);
                for (i = 0; i < tzIds.Length; i++)
                {
                    switch (i)
                    {
                        case 0:
                            firstTZId = tzIds[i];
                            break;
                        case 1:
                            secondTZId = tzIds[i];
                            break;
                        case 2:
                            thirdTZId = tzIds[i];
                            break;
                    }
                }
                // Groups 1 to 5 all get the same verify type and time zones; only the status of
                // the fifth call is checked.
                ret = STD_Comm.SetGroup(1, lstDoor[0].opendoor_type, false, firstTZId, secondTZId, thirdTZId);
                ret = STD_Comm.SetGroup(2, lstDoor[0].opendoor_type, false, firstTZId, secondTZId, thirdTZId);
                ret = STD_Comm.SetGroup(3, lstDoor[0].opendoor_type, false, firstTZId, secondTZId, thirdTZId);
                ret = STD_Comm.SetGroup(4, lstDoor[0].opendoor_type, false, firstTZId, secondTZId, thirdTZId);
                ret = STD_Comm.SetGroup(5, lstDoor[0].opendoor_type, false, firstTZId, secondTZId, thirdTZId);

                if (ret < RET_SUCCESS)
                    return ret;
            }

            return ret;
        }

        /// <summary>
        /// Builds and writes the time zones always including a holiday zone, and hands the built
        /// mapping and the holiday id back to the caller for later user and holiday writes. Unlike
        /// most members it calls STD_Comm without the ErrNotInitialized check, so InitDevice must
        /// have run.
        /// </summary>
        public int STD_SetTimeZone(List<AccTimeseg> lstTimeseg, out Dictionary<int, Dictionary<int, string>> dicPullTZId_dicStdTZId_TZstr, out int HolidayTzId)
        {
            int ret;
            int allTZCount = 0;

            // The limit check below is the same 50-zone rule as in STD_SetUserTimeZone.
            allTZCount = GetSTDAloneSDKTimeZoneDic(lstTimeseg, out dicPullTZId_dicStdTZId_TZstr, true, out HolidayTzId);
            if (allTZCount > 50)
            {
                throw new ArgumentException(ShowMsgInfos.GetInfo("TimeZonesOutOfCount", "时间段数量最多50组"));
            }
            ret = STD_Comm.SetTimeZone(dicPullTZId_dicStdTZId_TZstr);
            return ret;
        }

        /// <summary>
        /// Passes users and the mapping from group ids to device group numbers to
        /// STDDevComm.SetUserGroup and returns its status.
        /// </summary>
        public int STD_SetUserGroup(List<UserInfo> lstUser, Dictionary<int, int> dicMCGroupId_GroupId)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.SetUserGroup(lstUser, dicMCGroupId_GroupId);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Groups the multi-card entries by combination id into device unlock groups and assigns
        /// device numbers to both combinations and member groups. Numbers start at 2 for each,
        /// since the counters start at 1 and are incremented before use: the first comb_id gets 2,
        /// the next 3. Limits are enforced by exceptions, and the group mapping is handed back only
        /// if they pass.
        /// </summary>
        public int STD_SetUnlockGroup(List<AccMorecardGroup> lstMCGroup, out Dictionary<int, int> dicPullGroupId_StdGroupId)
        {
            int ret;
            AccMorecardGroup mItem;
            int startUnlockGroupIndex = 1;
            List<AccMorecardGroup> aLst;
            Dictionary<int, List<AccMorecardGroup>> dicUnlockGroup;
            Dictionary<int, int> dicMCGroupId_UnlockGroupId;
            int startMoreCardGroupIndex = 1;


            dicPullGroupId_StdGroupId = null;

            if (STD_Comm == null)
                return ErrNotInitialized;

            ret = RET_SUCCESS;

            //-----------------------------------------------------------
            //Set group settings
            //-----------------------------------------------------------
            //Combine group into (Unlock)Group
            dicUnlockGroup = new Dictionary<int, List<AccMorecardGroup>>();
            dicMCGroupId_UnlockGroupId = new Dictionary<int, int>();
            Dictionary<int, int> dicPullGroupId_StdGroupId_Temp = new Dictionary<int, int>();

            if (lstMCGroup != null && lstMCGroup.Count > 0)
            {
                for (int i = 0; i < lstMCGroup.Count; i++)
                {
                    mItem = lstMCGroup[i];
                    // Entries sharing a comb_id are collected into the same list; a new comb_id
                    // gets the next unlock group number.
                    if (dicUnlockGroup.ContainsKey(mItem.comb_id))
                    {
                        aLst = dicUnlockGroup[mItem.comb_id];
                        aLst.Add(mItem);
                    }
                    else
                    {
                        aLst = new List<AccMorecardGroup>();
                        aLst.Add(mItem);
                        dicUnlockGroup.Add(mItem.comb_id, aLst);

                        startUnlockGroupIndex = startUnlockGroupIndex + 1;
                        dicMCGroupId_UnlockGroupId.Add(mItem.comb_id, startUnlockGroupIndex);
                    }
                    // A group_id that appears in several combinations is numbered once, on its
                    // first appearance.
                    if (!dicPullGroupId_StdGroupId_Temp.ContainsKey(mItem.group_id))
                    {
                        startMoreCardGroupIndex = startMoreCardGroupIndex + 1;
                        dicPullGroupId_StdGroupId_Temp.Add(mItem.group_id, startMoreCardGroupIndex);
                    }
                }
            }

            // The device holds at most nine unlock combinations; more raises an ArgumentException
            // whose localised message includes the count.
            if (dicUnlockGroup.Count > 9)
                throw new ArgumentException(ShowMsgInfos.GetInfo("UnlockGroupSetTooMuch", "设备上最多只能保存9个开门组合")
                    + " "
                    + ShowMsgInfos.GetInfo("UnlockGroupSetCount", "开门组合数量") + ":" + dicUnlockGroup.Count);
            // The device holds at most four groups; with numbering from 2, the highest group
            // number in use is 5.
            if (dicPullGroupId_StdGroupId_Temp.Count > 4)
                throw new ArgumentException(ShowMsgInfos.GetInfo("GroupTooMuch", "设备上最多只能保存4个组")
                    + " "
                    + ShowMsgInfos.GetInfo("GroupCount", "组数量") + ":" + dicPullGroupId_StdGroupId_Temp.Count);

            // The mapping is exposed before the device call, so the caller receives it even when
            // SetUnlockGroup then fails.
            dicPullGroupId_StdGroupId = dicPullGroupId_StdGroupId_Temp;
            ret = STD_Comm.SetUnlockGroup(dicUnlockGroup, dicMCGroupId_UnlockGroupId, dicPullGroupId_StdGroupId);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;

        }

        /// <summary>
        /// Passes the groups, the group number mapping and VerifyCode to SetGroupTZ with its
        /// boolean argument fixed to true.
        /// </summary>
        public int STD_SetGroupTZ(List<AccMorecardGroup> lstMCGroup, Dictionary<int, int> dicMCGroupId_GroupId, int VerifyCode)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.SetGroupTZ(lstMCGroup, dicMCGroupId_GroupId, true, VerifyCode);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Private event used only as the link between the device callback handlers and the buffer;
        /// each handler checks it for null before building a record, so it also serves as a
        /// "monitoring registered" flag.
        /// </summary>
        private event DeviceRTEventHandler OnRTEvent;



        /// <summary>
        /// Returns buffered real-time records and sets errorNo to their count, or to a negative
        /// status on failure. STD_Comm must already exist, as it is used without a null check.
        /// </summary>
        public List<ObjRTLogInfo> GetRTLogs(ref int errorNo)
        {
            int doorState;
            List<ObjRTLogInfo> lstRealtime = new List<ObjRTLogInfo>();

            // Asks the device to raise its pending events first; the buffer is drained whether or
            // not this call succeeds.
            int ret = STD_Comm.RaiseRTEvent();
            // The buffer is swapped for a new list under the same lock the callbacks use, so no
            // record is lost or read twice. When monitoring is off, lstRTLogs is null and an empty
            // list is returned.
            lock (this)
            {
                if (lstRTLogs != null)
                {
                    if (lstRTLogs.Count > 0)
                    {
                        lstRealtime = lstRTLogs;
                        lstRTLogs = new List<ObjRTLogInfo>();
                    }
                }
            }

            // On a failed raise the device is disconnected and the already-drained records are
            // still returned, with errorNo holding the failure status.
            if (ret < RET_SUCCESS)
            {
                Disconnect();

                errorNo = ret;
                SysLogServer.WriteLog("RaiseRTEvent Failed");
                return lstRealtime;
            }

            // With no buffered records, the door state is polled and reported as one synthetic
            // record so callers still see a current status.
            if (lstRealtime.Count <= 0)
            {
                errorNo = STD_Comm.GetDoorState(out doorState);
                if (errorNo >= RET_SUCCESS)
                {
                    ObjRTLogInfo mRTLog = new ObjRTLogInfo();
                    mRTLog.CardNo = "";
                    mRTLog.Date = DateTime.Now;
                    mRTLog.DevID = DevInfo.ID;
                    mRTLog.DoorID = "1";
                    // A door state equal to MDOOR_NC is reported as Open; any other state as
                    // Closed.
                    mRTLog.DoorStatus = (doorState == (int)DOOR_STATE.MDOOR_NC ? (int)DoorState.Open : (int)DoorState.Closed).ToString();
                    mRTLog.EType = EventType.TamperingWarning;
                    mRTLog.InOutStatus = "";
                    mRTLog.IP = DevInfo.IP;
                    mRTLog.Pin = "";
                    mRTLog.StatusInfo = "";
                    mRTLog.VerifyType = "";
                    mRTLog.WarningStatus = "";
                    lstRealtime.Add(mRTLog);

                    errorNo = RET_SUCCESS;
                }

                // Only reached when GetDoorState failed, since a success resets errorNo to
                // RET_SUCCESS above; the device is disconnected and an empty list returned.
                if (errorNo < RET_SUCCESS)
                {
                    STD_Comm.Disconnect();

                    SysLogServer.WriteLog("GetDoorState Failed");
                    return lstRealtime;
                }
            }


            // On success errorNo is the number of records, e.g. 1 after a synthesised door-state
            // record.
            errorNo = lstRealtime.Count;
            return lstRealtime;
        }

        public bool IsMonitoring
        {
            get
            {
                return _bolMonitoring;
            }
        }

        /// <summary>
        /// Set by STD_StartMonitor and cleared by STD_StopMonitor; every callback handler drops
        /// events while it is false.
        /// </summary>
        bool _bolMonitoring = false;
        /// <summary>
        /// Records buffered by STDDevServer_OnRTEvent and taken by GetRTLogs; null whenever
        /// monitoring is stopped.
        /// </summary>
        List<ObjRTLogInfo> lstRTLogs;

        /// <summary>
        /// Registers for all device events and turns monitoring on only once: while OnRTEvent
        /// already has a handler, success is returned without registering again. If RegEvent fails,
        /// monitoring stays off and its status is returned.
        /// </summary>
        public int STD_StartMonitor()
        {
            int ret = RET_SUCCESS;
            lock (this)
            {
                if (OnRTEvent == null)
                {
                    ret = STD_Comm.RegEvent(STDDevComm.RegRTEventCode.AllEvent);
                    if (ret >= RET_SUCCESS)
                    {
                        OnRTEvent += new DeviceRTEventHandler(STDDevServer_OnRTEvent);
                        lstRTLogs = new List<ObjRTLogInfo>();
                        _bolMonitoring = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Appends each record under lock(this), the same lock GetRTLogs uses when swapping the
        /// list.
        /// </summary>
        void STDDevServer_OnRTEvent(ObjRTLogInfo RTLog)
        {
            lock (this)
            {
                if (lstRTLogs != null)
                {
                    lstRTLogs.Add(RTLog);
                    // The buffer is trimmed only when it passes 50 records: at 51 the oldest 20
                    // are dropped, leaving 31, so older records are lost if GetRTLogs is not
                    // called often enough.
                    if (lstRTLogs.Count > 50)
                    {
                        for (int i = 0; i < 20; i++)
                        {
                            lstRTLogs.RemoveAt(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disconnects the device, removes the buffering handler and clears the buffer; always
        /// returns RET_SUCCESS, even when monitoring was not on. With OnRTEvent empty again,
        /// STD_StartMonitor can register afresh.
        /// </summary>
        public int STD_StopMonitor()
        {
            lock (this)
            {
                if (_bolMonitoring)
                {
                    if (OnRTEvent != null)
                    {
                        STD_Comm.Disconnect();
                        OnRTEvent -= new DeviceRTEventHandler(STDDevServer_OnRTEvent);
                    }
                    _bolMonitoring = false;
                    lstRTLogs = null;
                }
            }
            return RET_SUCCESS;
        }

        /// <summary>
        /// Turns a card-number callback into a card wake-up record for door 1.
        /// </summary>
        void STD_Comm_OnHIDNum(int CardNumber)
        {
            if (OnRTEvent == null || (!IsMonitoring))
                return;

            ObjRTLogInfo mRTLog = new ObjRTLogInfo();


            mRTLog.Date = DateTime.Now;
            mRTLog.DevID = DevInfo.ID;
            mRTLog.DoorID = "1";
            mRTLog.EType = EventType.MCU_WAKEUP_BY_CARD;
            mRTLog.DoorStatus = "";
            mRTLog.InOutStatus = "";
            mRTLog.IP = STD_Comm.Device.IP;
            mRTLog.Pin = "";
            mRTLog.StatusInfo = "";
            // The verify type is set to the card mode, since this event always comes from a card
            // read.
            mRTLog.VerifyType = ((int)VERIFY_MODE.CARD_TYPE).ToString();
            mRTLog.WarningStatus = "";
            mRTLog.CardNo = CardNumber.ToString();

            OnRTEvent?.Invoke(mRTLog);
        }

        /// <summary>
        /// Reports loss of the device connection as a DeviceDisconnected record; "200" is the
        /// verify type given to every event that is not a user verification.
        /// </summary>
        void STD_Comm_OnDisconnected()
        {
            if (OnRTEvent == null || (!IsMonitoring))
                return;
            ObjRTLogInfo mRTLog = new ObjRTLogInfo();

            mRTLog.Date = DateTime.Now;
            mRTLog.DevID = DevInfo.ID;
            mRTLog.DoorID = "1";
            mRTLog.EType = EventType.DeviceDisconnected;
            mRTLog.DoorStatus = "";
            mRTLog.InOutStatus = "";
            mRTLog.IP = STD_Comm.Device.IP;
            mRTLog.Pin = "";
            mRTLog.StatusInfo = "";
            mRTLog.VerifyType = "200";
            mRTLog.WarningStatus = "";

            OnRTEvent?.Invoke(mRTLog);
        }

        /// <summary>
        /// Same record shape as the disconnect handler, with the DeviceConnected event type.
        /// </summary>
        void STD_Comm_OnConnected()
        {
            if (OnRTEvent == null || (!IsMonitoring))
                return;
            ObjRTLogInfo mRTLog = new ObjRTLogInfo();

            mRTLog.Date = DateTime.Now;
            mRTLog.DevID = DevInfo.ID;
            mRTLog.DoorID = "1";
            mRTLog.EType = EventType.DeviceConnected;
            mRTLog.DoorStatus = "";
            mRTLog.InOutStatus = "";
            mRTLog.IP = STD_Comm.Device.IP;
            mRTLog.Pin = "";
            mRTLog.StatusInfo = "";
            mRTLog.VerifyType = "200";
            mRTLog.WarningStatus = "";

            OnRTEvent?.Invoke(mRTLog);
        }

        /// <summary>
        /// Maps device door codes onto door events: 1 is a card opening, 4 an opening, 5 a closing,
        /// 53 entry into normal-open; any other code is reported as TamperingWarning with no door
        /// status.
        /// </summary>
        void STD_Comm_OnDoor(int eventCode)
        {
            if (OnRTEvent == null || (!IsMonitoring))
                return;
            ObjRTLogInfo mRTLog = new ObjRTLogInfo();
            mRTLog.Date = DateTime.Now;
            mRTLog.DevID = DevInfo.ID;
            mRTLog.DoorID = "1";
            switch (eventCode)
            {
                case 1:
                    mRTLog.DoorStatus = (int)DoorState.Open + "";
                    mRTLog.EType = EventType.DOOR_OPEN_CARD_OR_FIRST_CARD;
                    break;
                case 4:
                    mRTLog.DoorStatus = (int)DoorState.Open + "";
                    mRTLog.EType = EventType.DOOR_OPEN;
                    break;
                case 5:
                    mRTLog.DoorStatus = (int)DoorState.Closed + "";
                    mRTLog.EType = EventType.DOOR_CLOSE;
                    break;
                case 53:
                    mRTLog.DoorStatus = (int)DoorState.Open + "";
                    mRTLog.EType = EventType.INTO_NORMAL_OPEN_STATUS;
                    break;
                default:
                    mRTLog.DoorStatus = "";
                    mRTLog.EType = EventType.TamperingWarning;
                    break;
            }

            mRTLog.InOutStatus = "";
            mRTLog.IP = STD_Comm.Device.IP;
            mRTLog.Pin = "";
            mRTLog.StatusInfo = "";
            mRTLog.VerifyType = "200";
            mRTLog.WarningStatus = "";

            OnRTEvent?.Invoke(mRTLog);
        }

        /// <summary>
        /// Reports a device alarm with the enrolled number as PIN and WarningStatus "1".
        /// </summary>
        void STD_Comm_OnAlarm(int AlarmType, int EnrollNumber, int Verified)
        {
            if (OnRTEvent == null || (!IsMonitoring))
                return;
            ObjRTLogInfo mRTLog = new ObjRTLogInfo();

            mRTLog.Date = DateTime.Now;
            mRTLog.DevID = DevInfo.ID;
            mRTLog.DoorID = "1";
            mRTLog.DoorStatus = "";
            mRTLog.InOutStatus = "";
            mRTLog.IP = STD_Comm.Device.IP;
            mRTLog.Pin = EnrollNumber.ToString();
            mRTLog.StatusInfo = "";
            mRTLog.VerifyType = "200";
            mRTLog.WarningStatus = "1";

            // Alarm type 34 becomes a card-or-fingerprint alarm, 55 OPEN_SSN and 58 an
            // unregistered card; every other type is reported as an illegal door opening.
            switch (AlarmType)
            {
                case 34:
                    mRTLog.EType = EventType.ALARM_BY_CARD_OR_FINGERPRINT;
                    break;
                case 55:
                    mRTLog.EType = EventType.OPEN_SSN;
                    break;
                case 58:
                    mRTLog.EType = EventType.UNREGISTER_CARD;
                    break;
                default:
                    mRTLog.EType = EventType.ALARM_BY_ILLEGALLY_OPENING_DOOR;
                    break;
            }
            OnRTEvent?.Invoke(mRTLog);
        }

        /// <summary>
        /// Turns an attendance transaction into a verification record dated by the device's own
        /// timestamp rather than the local clock.
        /// </summary>
        void STD_Comm_OnAttTransaction(string EnrollNumber, int IsInValid, int AttState, int VerifyMethod, int Year, int Month, int Day, int Hour, int Minute,
            int Second, int WorkCode)
        {
            if (OnRTEvent == null || (!IsMonitoring))
                return;
            // Devices with an extended user format report verify methods the model uses directly;
            // that is read from DevInfo each time.
            bool UserExtFmt = DevInfo.UserExtFmt > 0;

            ObjRTLogInfo mRTLog = new ObjRTLogInfo();
            DateTime dtRecord = new DateTime(Year, Month, Day, Hour, Minute, Second);
            mRTLog.CardNo = "";
            mRTLog.Date = dtRecord;
            mRTLog.DevID = STD_Comm.Device.ID;
            mRTLog.DoorID = "1";
            mRTLog.DoorStatus = "";
            // Packs the attendance state into the upper bits with 0x02 below, e.g. AttState 1
            // gives 16 | 2 = 18, sent as "18".
            mRTLog.InOutStatus = (AttState << 4 | 0x02).ToString();
            mRTLog.IP = STD_Comm.Device.IP;
            mRTLog.Pin = EnrollNumber;
            mRTLog.StatusInfo = "";
            // A valid transaction is recorded as VERIFY_BY_PASSWORD and an invalid one as
            // INVALID_TIMEZONE, whatever the verify method was.
            mRTLog.EType = IsInValid == 0 ? EventType.VERIFY_BY_PASSWORD : EventType.INVALID_TIMEZONE;
            // On non-TFT devices with the extended format the raw method number is kept; otherwise
            // 0 maps to fingerprint, 1 to card, 2 to password and any other value to NEED_PASSWD.
            if (UserExtFmt && DevInfo.IsTFTMachine == false)
            {
                mRTLog.VerifyType = VerifyMethod.ToString();
            }
            else
            {
                switch (VerifyMethod)
                {
                    case 0:
                        mRTLog.VerifyType = ((int)VERIFY_MODE.FP_TYPE).ToString();
                        break;
                    case 1:
                        mRTLog.VerifyType = ((int)VERIFY_MODE.CARD_TYPE).ToString();
                        break;
                    case 2:
                        mRTLog.VerifyType = ((int)VERIFY_MODE.PASSWORD_TYPE).ToString();
                        break;
                    default:
                        mRTLog.VerifyType = ((int)VERIFY_MODE.NEED_PASSWD).ToString();
                        break;
                }
            }
            mRTLog.WarningStatus = "";
            OnRTEvent?.Invoke(mRTLog);
        }

        /// <summary>
        /// Produces a record only for failed verifications: a positive UserID means a match and is
        /// ignored, while zero or negative is reported as MC_COMPARE_FAILED.
        /// </summary>
        private void STD_Comm_OnVerify(int UserID)
        {
            if (OnRTEvent == null || UserID > 0 || (!IsMonitoring))
                return;
            ObjRTLogInfo mRTLog = new ObjRTLogInfo();

            mRTLog.Date = DateTime.Now;
            mRTLog.DevID = DevInfo.ID;
            mRTLog.DoorID = "1";
            mRTLog.EType = EventType.MC_COMPARE_FAILED;
            mRTLog.DoorStatus = "";
            mRTLog.InOutStatus = "";
            mRTLog.IP = STD_Comm.Device.IP;
            mRTLog.Pin = "";
            mRTLog.StatusInfo = "";
            mRTLog.VerifyType = "200";
            mRTLog.WarningStatus = "";

            OnRTEvent?.Invoke(mRTLog);
        }

        /// <summary>
        /// Attached in InitDevice so the wiring matches the other callbacks, but it produces no
        /// record.
        /// </summary>
        private void STD_Comm_OnEnrollFinger(string EnrollNumber, int FingerIndex, int ActionResult, int TemplateLength)
        {
        }

        /// <summary>
        /// Resets access-right tables in a fixed order, time zones, holidays, groups, then unlock
        /// groups, and stops at the first failure, so a failure can leave later tables unchanged.
        /// </summary>
        private int InitialRightSettings()
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = STD_Comm.InitialTimeZone();
            if (ret < RET_SUCCESS)
                return ret;

            ret = STD_Comm.ClearHoliday();
            if (ret < RET_SUCCESS)
                return ret;

            ret = STD_Comm.InitialGroup();
            if (ret < RET_SUCCESS)
                return ret;

            ret = STD_Comm.InitialUnlockGroup();
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Clears the device's stored data and then resets its access rights; a failed clear skips
        /// the reset.
        /// </summary>
        public int STD_ClearKeeperData()
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.ClearKeeperData();
            if (ret < RET_SUCCESS)
                return ret;

            ret = InitialRightSettings();
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Removes face templates, fingerprint templates and users in that order, then resets
        /// access rights; each step runs only if the previous one succeeded.
        /// </summary>
        public int STD_InitializeDeviceData()
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.ClearFaceTemplate();
            if (ret < RET_SUCCESS)
                return ret;

            ret = STD_Comm.ClearFPTemplate();
            if (ret < RET_SUCCESS)
                return ret;

            ret = STD_Comm.ClearUser();
            if (ret < RET_SUCCESS)
                return ret;

            ret = InitialRightSettings();
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Passes the file name to the device's firmware update and returns its status; no file
        /// check is made here.
        /// </summary>
        public int STD_UpdateFirmware(string FileName)
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.UpdateFirmware(FileName);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// StateCode is 0 on ErrNotInitialized; otherwise GetDoorState fills it, and
        /// STD_GetDoorState returns that call's status.
        /// </summary>
        public int STD_GetDoorState(out int StateCode)
        {
            StateCode = 0;

            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.GetDoorState(out StateCode);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// 清除超级管理员
        /// </summary>
        /// <returns></returns>
        public int STD_ClearAdministrators()
        {
            // Asks the device to remove its administrator users and returns the device's status.
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.ClearAdministrators();
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// 关闭设备
        /// </summary>
        public int STD_ShutdownDevice()
        {
            // Sends a power-off request; the connection is not closed or marked here, so
            // IsConnected reflects STDDevComm's own state afterwards.
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.PowerOffDevice();
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Asks the device to raise pending events without draining the buffer; GetRTLogs does
        /// both.
        /// </summary>
        public int STD_RaiseEvent()
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.RaiseRTEvent();
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }


        /// <summary>
        /// Subscriptions go straight to the current STD_Comm, so InitDevice must have run first,
        /// and a later InitDevice leaves them on the replaced instance. Removal works because
        /// delegates made from the same value.Invoke compare equal.
        /// </summary>
        public event STD_FingerFeature FingerFeature
        {
            add
            {
                this.STD_Comm.OnFingerFeature += new STDDevComm.FingerFeatureEventHandler(value.Invoke);
            }
            remove
            {
                this.STD_Comm.OnFingerFeature -= new STDDevComm.FingerFeatureEventHandler(value.Invoke);
            }
        }

        /// <summary>
        /// Forwards to the current STD_Comm's enroll event, separately from the empty handler
        /// InitDevice attaches; the same InitDevice order applies as for FingerFeature.
        /// </summary>
        public event STD_OnEnrollFinger OnEnrollFinger
        {
            add
            {
                this.STD_Comm.OnEnrollFinger += new STDDevComm.EnrollFingerEventHandler(value.Invoke);
            }
            remove
            {
                this.STD_Comm.OnEnrollFinger -= new STDDevComm.EnrollFingerEventHandler(value.Invoke);
            }
        }

        /// <summary>
        /// 开始注册指纹
        /// </summary>
        public int STD_StartEnroll(string Pin, int FingerId, int Flag = 1)
        {
            // Starts enrolment of FingerId for the given PIN; Flag defaults to 1, the value that
            // Template reads map to NormalFinger. Results arrive through OnEnrollFinger.
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.StartEnroll(Pin, FingerId, Flag);
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Puts the device into identify mode and returns the status; STD_CancelOperation ends such
        /// a mode.
        /// </summary>
        public int STD_StartIdentify()
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.StartIdentify();
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }

        /// <summary>
        /// Cancels the device's current enroll or identify operation and returns the device's
        /// status.
        /// </summary>
        public int STD_CancelOperation()
        {
            if (STD_Comm == null)
                return ErrNotInitialized;

            int ret;

            ret = RET_SUCCESS;

            ret = STD_Comm.CancelOperation();
            if (ret < RET_SUCCESS)
                return ret;

            return ret;
        }
        #endregion
    }

}
