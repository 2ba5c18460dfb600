/*
 * Uses one TerminalSdk session per device. Each public method makes one or a few SDK calls,
 * returns early on a negative code, and converts between the terminal's records and the Obj
 * models: binary data becomes Base64 and back, and group ids pass through maps that the caller
 * supplies. Each bulk write goes item by item and stops at the first failure, so items written
 * before it remain on the terminal. Real-time activity reaches subscribers only when the caller
 * polls RaiseRTEvent. The Initial methods reset the terminal to one all-day time zone 1, group 1
 * and combination 1. GetStdGroupId and SetGroupTZ fall back on that group and that zone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OBMEVAN.Data.Model;
using OBMEVAN.Data.Model.PullSDK;
using TerminalStandIn;

namespace OBMEVAN.MachinesManager
{
    /// <summary>
    /// This program's client for one stand-alone terminal, reached through the terminal's SDK. It
    /// turns the program's records into the terminal's and back, and what the terminal reports
    /// into typed events. Methods return 0 or more on success, or the terminal's or the
    /// connection's negative error.
    /// </summary>
    public class STDDevComm
    {
        /// <summary>
        /// Every check is ret &lt; RET_SUCCESS, so a positive count or code counts as success and
        /// passes through unchanged.
        /// </summary>
        private const int RET_SUCCESS = 0;
        /// <summary>
        /// Time zone 1 of a terminal's initial state: all day, every day.
        /// </summary>
        private const string AllDayTimeZone = "00002359000023590000235900002359000023590000235900002359";
        /// <summary>
        /// InitialGroup writes this group, and InitialUnlockGroup makes combination 1 out of it.
        /// GetStdGroupId returns it for any program group that the map lacks.
        /// </summary>
        private const int InitialGroupId = 1;

        public delegate void AlarmEventHandler(int AlarmType, int EnrollNumber, int Verified);
        public delegate void AttTransactionEventHandler(string EnrollNumber, int IsInValid, int AttState, int VerifyMethod, int Year, int Month, int Day, int Hour, int Minute,
            int Second, int WorkCode);
        public delegate void DoorEventHandler(int eventCode);
        public delegate void VerifyEventHandler(int UserID);
        public delegate void ConnectedEventHandler();
        public delegate void DisconnectedEventHandler();
        public delegate void EnrollFingerEventHandler(string EnrollNumber, int FingerIndex, int ActionResult, int TemplateLength);
        public delegate void FingerFeatureEventHandler(int Score);
        public delegate void HIDNumEventHandler(int CardNumber);

        public enum RegRTEventCode
        {
            /// <summary>
            /// Registers every event kind; StartEnroll registers this same mask.
            /// </summary>
            AllEvent = 0xFFFF
        }

        /// <summary>
        /// These are raised synchronously on the caller's thread, only from Connect, the
        /// disconnecting methods and RaiseRTEvent; an event with no subscriber is skipped.
        /// </summary>
        public event AlarmEventHandler OnAlarm;
        public event AttTransactionEventHandler OnAttTransaction;
        public event DoorEventHandler OnDoor;
        public event VerifyEventHandler OnVerify;
        public event ConnectedEventHandler OnConnected;
        public event DisconnectedEventHandler OnDisconnected;
        public event EnrollFingerEventHandler OnEnrollFinger;
        public event FingerFeatureEventHandler OnFingerFeature;
        public event HIDNumEventHandler OnHIDNum;

        /// <summary>
        /// Every call and IsConnected go through this one session, so one STDDevComm instance
        /// serves exactly one terminal.
        /// </summary>
        private TerminalSdk sdk = new TerminalSdk();

        /// <summary>
        /// Only stores the device. Nothing connects until Connect runs.
        /// </summary>
        public STDDevComm(ObjDevice dev)
        {
            Device = dev;
        }

        /// <summary>
        /// The setter is private, so the constructor fixes the reference. Connect reads IP, Port
        /// (4370 unless changed) and CommPassword from it at call time, so changing those fields
        /// before Connect changes the target.
        /// </summary>
        public ObjDevice Device { get; private set; }

        public bool IsConnected
        {
            get { return sdk.IsConnected; }
        }

        /// <summary>
        /// The number of digits of a PIN on the terminal, 0 when the terminal does not tell.
        /// </summary>
        public int PinWidth
        {
            get
            {
                string strValue;
                int intValue;
                // The return code is ignored. A failed read or non-numeric text leaves TryParse to
                // yield 0, so "9" gives 9 and "abc" gives 0.
                GetSysOption("~PinWidth", out strValue);
                int.TryParse(strValue, out intValue);
                return intValue;
            }
        }

        /// <summary>
        /// Connects to the terminal at the device's address with the device's communication
        /// password.
        /// </summary>
        public int Connect()
        {
            int ret;
            ret = RET_SUCCESS;

            // A negative code returns before OnConnected, so subscribers hear only of successful
            // connections.
            ret = sdk.Connect(Device.IP, Device.Port, Device.CommPassword);
            if (ret < RET_SUCCESS)
                return ret;

            if (OnConnected != null)
                OnConnected();
            return ret;
        }

        /// <summary>
        /// OnDisconnected is raised only when a connection has really ended.
        /// </summary>
        private int ConnectionEnded(int ret)
        {
            // A negative result returns unchanged without raising OnDisconnected.
            if (ret >= RET_SUCCESS && OnDisconnected != null)
                OnDisconnected();
            return ret;
        }

        public int Disconnect()
        {
            return ConnectionEnded(sdk.Disconnect());
        }

        public int RebootDevice()
        {
            // A reboot or power-off also ends the session, so its result goes through
            // ConnectionEnded in the same way as Disconnect.
            return ConnectionEnded(sdk.Restart());
        }

        public int PowerOffDevice()
        {
            return ConnectionEnded(sdk.PowerOff());
        }

        public int Unlock(int DelaySeconds)
        {
            int ret;
            ret = RET_SUCCESS;

            // DelaySeconds goes to the terminal unchanged; no range is checked here.
            ret = sdk.Unlock(DelaySeconds);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        /// <summary>
        /// The terminal applies each option as it is written, so EffectiveImmediately needs no
        /// further step.
        /// </summary>
        public int SetSysOption(string optName, string optValue, bool EffectiveImmediately = true)
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.SetOption(optName, optValue);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int GetSysOption(string optName, out string optValue)
        {
            int ret;
            ret = RET_SUCCESS;

            // optValue holds whatever the SDK assigned, even on failure, so test the result before
            // using the value.
            ret = sdk.GetOption(optName, out optValue);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        /// <summary>
        /// A TFT (colour screen) terminal names it in its platform.
        /// </summary>
        public int IsTFTMachine(out bool isTFT)
        {
            int ret;
            string platform;
            // Set before the call so that a failed read reports false.
            isTFT = false;
            ret = RET_SUCCESS;

            ret = sdk.GetOption("~Platform", out platform);
            if (ret < RET_SUCCESS)
                return ret;

            // The match is ordinal and case-sensitive, so a platform that names tft in lower case
            // reports false.
            isTFT = platform.Contains("TFT");
            return ret;
        }

        public int GetDeviceStatus(MachineDataStatusCode code, out int value)
        {
            int ret;
            ret = RET_SUCCESS;

            // The enum value is the terminal's own status number and passes as is; MDSC_Face_Count
            // sends 3.
            ret = sdk.GetStatus((int)code, out value);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int GetDeviceInfo(DeviceInfoCode code, out int value)
        {
            int ret;
            ret = RET_SUCCESS;

            // DeviceInfoCode numbers its members from 0 by default, so Device_MachineNo sends 0
            // and Device_RS232Baudrate sends 1.
            ret = sdk.GetInfo((int)code, out value);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int SetDeviceInfo(DeviceInfoCode code, int value)
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.SetInfo((int)code, value);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int GetFirmwareVersion(out string version)
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.GetFirmwareVersion(out version);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int GetSerialNumber(out string serialNumber)
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.GetSerialNumber(out serialNumber);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        /// <summary>
        /// The terminal's card function, kept in its option ~CardFun; 1 is a card-only terminal.
        /// </summary>
        public int GetCardFun(out int cardFun)
        {
            int ret;
            string strValue;
            // Stays 0 on failure or on unparsable text; "1" gives 1, a card-only terminal.
            cardFun = 0;
            ret = RET_SUCCESS;

            ret = sdk.GetOption("~CardFun", out strValue);
            if (ret < RET_SUCCESS)
                return ret;

            int.TryParse(strValue, out cardFun);
            return ret;
        }

        public int GetDeviceIP(out string IP)
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.GetIP(out IP);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int SetDeviceIP(string IP)
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.SetIP(IP);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        /// <summary>
        /// A null dateTime sets the terminal to this computer's time.
        /// </summary>
        public int SetDeviceTime(DateTime? dateTime)
        {
            int ret;
            ret = RET_SUCCESS;

            // DateTime.Now is this computer's local time, not UTC.
            ret = sdk.SetTime(dateTime.HasValue ? dateTime.Value : DateTime.Now);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int SetDeviceCommPwd(int Pwd)
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.SetCommPassword(Pwd);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int GetDoorState(out int StateCode)
        {
            int ret;
            ret = RET_SUCCESS;

            // StateCode is the terminal's raw code; DOOR_STATE names 1 as MDOOR_NC.
            ret = sdk.GetDoorState(out StateCode);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int UpdateFirmware(string FileName)
        {
            int ret;
            ret = RET_SUCCESS;

            // The whole file is read into memory first. A missing or unreadable file throws here,
            // and the terminal is never called.
            ret = sdk.UpdateFirmware(File.ReadAllBytes(FileName));
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        /// <summary>
        /// Clears the users, fingerprints, faces and attendance records.
        /// </summary>
        public int ClearKeeperData()
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.ClearData();
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        /// <summary>
        /// Every user keeps its record but loses its administrator rights.
        /// </summary>
        public int ClearAdministrators()
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.ClearAdministrators();
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int GetAllTransaction(out List<ObjTransAction> lstTransaction)
        {
            int ret;
            List<TerminalRecord> records;
            // Created before the call, so a failure still hands back an empty list rather than
            // null; the other Get All methods do the same.
            lstTransaction = new List<ObjTransAction>();
            ret = RET_SUCCESS;

            ret = sdk.GetRecords(out records);
            if (ret < RET_SUCCESS)
                return ret;

            foreach (TerminalRecord record in records)
            {
                // A field-for-field copy with no filtering or sorting, so records keep the
                // terminal's order.
                lstTransaction.Add(new ObjTransAction { Pin = record.Pin, Time = record.Time, VerifyMethod = record.VerifyMethod, State = record.State, WorkCode = record.WorkCode });
            }
            return ret;
        }

        public int ClearGLog()
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.ClearRecords();
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int GetAllUserInfo(out List<ObjUser> lstUser)
        {
            int ret;
            List<TerminalUser> users;
            lstUser = new List<ObjUser>();
            ret = RET_SUCCESS;

            ret = sdk.GetUsers(out users);
            if (ret < RET_SUCCESS)
                return ret;

            foreach (TerminalUser user in users)
            {
                // Id is left unset. Group becomes the terminal's group number as text, not the
                // program's id.
                lstUser.Add(new ObjUser { Pin = user.Pin, Name = user.Name, Password = user.Password, CardNo = user.CardNo, Privilege = user.Privilege,
                    Group = user.Group.ToString(), StartTime = user.StartDate, EndTime = user.EndDate });
            }
            return ret;
        }

        /// <summary>
        /// The terminal's group of a program group id, as the map given by STD_SetUnlockGroup
        /// says. A group outside the map is in the terminal's initial group.
        /// </summary>
        private int GetStdGroupId(int pullGroupId, Dictionary<int, int> dicPullGroupId_StdGroupId)
        {
            int stdGroupId;
            // With the map {5: 2}, program group 5 gives 2. Group 7, or any group under a null
            // map, gives 1.
            if (dicPullGroupId_StdGroupId != null && dicPullGroupId_StdGroupId.TryGetValue(pullGroupId, out stdGroupId))
                return stdGroupId;
            return InitialGroupId;
        }

        /// <summary>
        /// Writes each user, in the terminal group that the map gives its Group. Stops at the
        /// first failure.
        /// </summary>
        public int SetUserInfo(List<ObjUser> lstUser, Dictionary<int, int> dicPullGroupId_StdGroupId)
        {
            int ret;
            ret = RET_SUCCESS;

            foreach (ObjUser user in lstUser)
            {
                // Group must be integer text, because int.Parse throws on null or non-numeric
                // values and ends the loop without a status code. Users written before that point
                // stay on the terminal.
                ret = sdk.SetUser(user.Pin, user.Name, user.Password, user.CardNo, user.Privilege,
                    GetStdGroupId(int.Parse(user.Group), dicPullGroupId_StdGroupId), user.StartTime, user.EndTime);
                if (ret < RET_SUCCESS)
                    return ret;
            }
            return ret;
        }

        /// <summary>
        /// Sets the verify mode of each user number (PIN).
        /// </summary>
        public int SetUserInfoEx(Dictionary<int, int> dicUserNo_VerifyMode)
        {
            int ret;
            ret = RET_SUCCESS;

            foreach (KeyValuePair<int, int> item in dicUserNo_VerifyMode)
            {
                // The PIN is the key's decimal text, so 42 becomes "42", with no padding to
                // PinWidth.
                ret = sdk.SetUserVerifyMode(item.Key.ToString(), item.Value);
                if (ret < RET_SUCCESS)
                    return ret;
            }
            return ret;
        }

        public int SetUserGroup(List<UserInfo> lstUser, Dictionary<int, int> dicMCGroupId_GroupId)
        {
            int ret;
            ret = RET_SUCCESS;

            foreach (UserInfo user in lstUser)
            {
                // Uses the same fallback as SetUserInfo: a MorecardGroupId absent from the map
                // puts the user in group 1.
                ret = sdk.SetUserGroup(user.BadgeNumber, GetStdGroupId(user.MorecardGroupId, dicMCGroupId_GroupId));
                if (ret < RET_SUCCESS)
                    return ret;
            }
            return ret;
        }

        public int DeleteUserInfo(List<ObjUser> lstUser)
        {
            int ret;
            ret = RET_SUCCESS;

            foreach (ObjUser user in lstUser)
            {
                // Only Pin is read from each ObjUser.
                ret = sdk.DeleteUser(user.Pin);
                if (ret < RET_SUCCESS)
                    return ret;
            }
            return ret;
        }

        public int ClearUser()
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.ClearUsers();
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        private ObjTemplateV10 Finger2Template(TerminalFinger finger)
        {
            ObjTemplateV10 result = new ObjTemplateV10();
            result.Pin = finger.Pin;
            // Index and flag are cast without range checks. Flag 3 becomes DuressFinger, and a
            // value outside ValidType keeps its number.
            result.FingerID = (FingerType)finger.Index;
            result.Valid = (ValidType)finger.Flag;
            // The binary template becomes Base64 text, which SetUserFPTemplate decodes back into
            // bytes.
            result.Template = Convert.ToBase64String(finger.Data);
            return result;
        }

        public int GetUserFPTemplate(int Pin, int FingerId, out ObjTemplateV10 Template)
        {
            int ret;
            TerminalFinger finger;
            Template = null;
            ret = RET_SUCCESS;

            // The int PIN is sent as decimal text. On a negative result, Template stays null.
            ret = sdk.GetFinger(Pin.ToString(), FingerId, out finger);
            if (ret < RET_SUCCESS)
                return ret;

            Template = Finger2Template(finger);
            return ret;
        }

        public int GetAllUserFPTemplate(out List<ObjTemplateV10> lstTemplate)
        {
            int ret;
            List<TerminalFinger> fingers;
            lstTemplate = new List<ObjTemplateV10>();
            ret = RET_SUCCESS;

            ret = sdk.GetFingers(out fingers);
            if (ret < RET_SUCCESS)
                return ret;

            foreach (TerminalFinger finger in fingers)
            {
                lstTemplate.Add(Finger2Template(finger));
            }
            return ret;
        }

        /// <summary>
        /// A template with no data for the terminal's fingerprint version is not sent.
        /// </summary>
        public int SetUserFPTemplate(List<ObjTemplateV10> lstTemplate)
        {
            int ret;
            ret = RET_SUCCESS;

            foreach (ObjTemplateV10 template in lstTemplate)
            {
                // An entry without data is skipped and leaves ret unchanged.
                if (template.Template == null)
                    continue;
                // Invalid Base64 makes Convert.FromBase64String throw FormatException rather than
                // return a code.
                ret = sdk.SetFinger(template.Pin, (int)template.FingerID, (int)template.Valid, Convert.FromBase64String(template.Template));
                if (ret < RET_SUCCESS)
                    return ret;
            }
            return ret;
        }

        /// <summary>
        /// Deletes every fingerprint of each user.
        /// </summary>
        public int DeleteUserFPTemplate(List<ObjUser> lstUser)
        {
            int ret;
            ret = RET_SUCCESS;

            foreach (ObjUser user in lstUser)
            {
                // Removes every finger index of the PIN, not a single finger.
                ret = sdk.DeleteFingers(user.Pin);
                if (ret < RET_SUCCESS)
                    return ret;
            }
            return ret;
        }

        public int ClearFPTemplate()
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.ClearFingers();
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int GetAllUserFaceTemplate(out List<ObjFaceTemp> lstFace)
        {
            int ret;
            List<TerminalFace> faces;
            lstFace = new List<ObjFaceTemp>();
            ret = RET_SUCCESS;

            ret = sdk.GetFaces(out faces);
            if (ret < RET_SUCCESS)
                return ret;

            foreach (TerminalFace face in faces)
            {
                // Face bytes become Base64; SetUserFaceTemplate reverses the conversion.
                lstFace.Add(new ObjFaceTemp { Pin = face.Pin, FaceID = face.Index, Size = face.Size, Valid = face.Valid, Reserved = face.Reserved,
                    ActiveTime = face.ActiveTime, VfCount = face.VfCount, Face = Convert.ToBase64String(face.Data) });
            }
            return ret;
        }

        public int SetUserFaceTemplate(List<ObjFaceTemp> lstFace)
        {
            int ret;
            ret = RET_SUCCESS;

            foreach (ObjFaceTemp face in lstFace)
            {
                // Unlike fingerprints, no entry is skipped, so a null Face makes FromBase64String
                // throw ArgumentNullException.
                ret = sdk.SetFace(new TerminalFace { Pin = face.Pin, Index = face.FaceID, Size = face.Size, Valid = face.Valid, Reserved = face.Reserved,
                    ActiveTime = face.ActiveTime, VfCount = face.VfCount, Data = Convert.FromBase64String(face.Face) });
                if (ret < RET_SUCCESS)
                    return ret;
            }
            return ret;
        }

        public int DeleteUserFaceTemplate(List<ObjFaceTemp> lstFace)
        {
            int ret;
            ret = RET_SUCCESS;

            foreach (ObjFaceTemp face in lstFace)
            {
                // Only Pin and FaceID select the face to delete.
                ret = sdk.DeleteFace(face.Pin, face.FaceID);
                if (ret < RET_SUCCESS)
                    return ret;
            }
            return ret;
        }

        public int ClearFaceTemplate()
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.ClearFaces();
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        /// <summary>
        /// Writes every device zone of the map that STDDevServer builds: time segment id, then
        /// device zone id and its week string.
        /// </summary>
        public int SetTimeZone(Dictionary<int, Dictionary<int, string>> dicTimeZone)
        {
            int ret;
            ret = RET_SUCCESS;

            // The outer keys, which are time segment ids, are not sent. Only the inner device zone
            // ids and their week strings reach the terminal.
            foreach (Dictionary<int, string> zones in dicTimeZone.Values)
            {
                foreach (KeyValuePair<int, string> zone in zones)
                {
                    ret = sdk.SetTimeZone(zone.Key, zone.Value);
                    if (ret < RET_SUCCESS)
                        return ret;
                }
            }
            return ret;
        }

        /// <summary>
        /// Gives each user the device zones of its time segment. A user whose segment is not in
        /// the map is left as it is.
        /// </summary>
        public int SetUserTimeZone(List<ObjUserAuthorize> lstAuthorize, Dictionary<int, Dictionary<int, string>> dicTimeZone)
        {
            int ret;
            Dictionary<int, string> zones;
            ret = RET_SUCCESS;

            foreach (ObjUserAuthorize item in lstAuthorize)
            {
                // A user whose segment is missing is skipped without changing ret.
                if (!dicTimeZone.TryGetValue(item.AuthTimeSegId, out zones))
                    continue;
                // Segment 3 mapped to zones {2: ..., 4: ...} gives the user zones [2, 4], in the
                // dictionary's enumeration order.
                ret = sdk.SetUserZones(item.Pin, new List<int>(zones.Keys).ToArray());
                if (ret < RET_SUCCESS)
                    return ret;
            }
            return ret;
        }

        /// <summary>
        /// Writes the holidays, numbered from 1, each valid in the holiday zone. lstHoliday may be
        /// null.
        /// </summary>
        public int SetHoliday(List<AccHolidays> lstHoliday, int HolidayTZId)
        {
            int ret;
            ret = RET_SUCCESS;

            // A null list ends the loop at once, so the method returns 0 and writes nothing.
            for (int i = 0; lstHoliday != null && i < lstHoliday.Count; i++)
            {
                // Holiday ids follow list position, so the first holiday is 1 and the second is 2.
                // A null start_date or end_date throws InvalidOperationException from .Value.
                ret = sdk.SetHoliday(i + 1, lstHoliday[i].start_date.Value, lstHoliday[i].end_date.Value, HolidayTZId);
                if (ret < RET_SUCCESS)
                    return ret;
            }
            return ret;
        }

        /// <summary>
        /// Sets a group's verify style, whether holidays apply to it, and its three time zones.
        /// </summary>
        public int SetGroup(int GroupId, int VerifyStyle, bool ValidHoliday, int TZ1, int TZ2, int TZ3)
        {
            int ret;
            ret = RET_SUCCESS;

            // The zones go in the order TZ1, TZ2, TZ3; SetGroupTZ and InitialGroup pass 0 for TZ2
            // and TZ3.
            ret = sdk.SetGroup(GroupId, VerifyStyle, ValidHoliday, new int[] { TZ1, TZ2, TZ3 });
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        /// <summary>
        /// Writes each unlock combination as the terminal group ids of its member groups.
        /// </summary>
        public int SetUnlockGroup(Dictionary<int, List<AccMorecardGroup>> dicUnlockGroup, Dictionary<int, int> dicMCGroupId_UnlockGroupId, Dictionary<int, int> dicPullGroupId_StdGroupId)
        {
            int ret;
            List<int> groups;
            ret = RET_SUCCESS;

            foreach (KeyValuePair<int, List<AccMorecardGroup>> item in dicUnlockGroup)
            {
                groups = new List<int>();
                foreach (AccMorecardGroup member in item.Value)
                {
                    // Uses indexers, not GetStdGroupId, so a member group absent from the map
                    // throws KeyNotFoundException instead of falling back to group 1.
                    groups.Add(dicPullGroupId_StdGroupId[member.group_id]);
                }
                // Combination 10 with groups 5 and 6, under the maps {10: 1} and {5: 2, 6: 3},
                // writes unlock group 1 as [2, 3].
                ret = sdk.SetUnlockGroup(dicMCGroupId_UnlockGroupId[item.Key], groups.ToArray());
                if (ret < RET_SUCCESS)
                    return ret;
            }
            return ret;
        }

        /// <summary>
        /// Gives the terminal group of each listed group the verify style, valid at all times
        /// (time zone 1).
        /// </summary>
        public int SetGroupTZ(List<AccMorecardGroup> lstMCGroup, Dictionary<int, int> dicMCGroupId_GroupId, bool ValidHoliday, int VerifyCode)
        {
            int ret;
            ret = RET_SUCCESS;

            foreach (AccMorecardGroup item in lstMCGroup)
            {
                // Zone 1 is the all-day zone that InitialTimeZone writes. A group id missing from
                // the map throws KeyNotFoundException.
                ret = SetGroup(dicMCGroupId_GroupId[item.group_id], VerifyCode, ValidHoliday, 1, 0, 0);
                if (ret < RET_SUCCESS)
                    return ret;
            }
            return ret;
        }

        /// <summary>
        /// Leaves only time zone 1, open all day.
        /// </summary>
        public int InitialTimeZone()
        {
            int ret;
            ret = RET_SUCCESS;

            // Clearing comes first because clearing afterwards would erase the zone just written.
            // If the clear fails, the old zones remain and zone 1 is not written.
            ret = sdk.ClearTimeZones();
            if (ret < RET_SUCCESS)
                return ret;

            ret = sdk.SetTimeZone(1, AllDayTimeZone);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int ClearHoliday()
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.ClearHolidays();
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        /// <summary>
        /// Leaves only group 1, in time zone 1.
        /// </summary>
        public int InitialGroup()
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.ClearGroups();
            if (ret < RET_SUCCESS)
                return ret;

            // Sets verify style 0, holidays off and zone 1 only, so this group depends on zone 1
            // as InitialTimeZone leaves it.
            ret = SetGroup(InitialGroupId, 0, false, 1, 0, 0);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        /// <summary>
        /// Leaves only unlock combination 1: group 1 alone.
        /// </summary>
        public int InitialUnlockGroup()
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.ClearUnlockGroups();
            if (ret < RET_SUCCESS)
                return ret;

            // Combination 1 holds group 1 alone.
            ret = sdk.SetUnlockGroup(1, new int[] { InitialGroupId });
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int RegEvent(RegRTEventCode code)
        {
            int ret;
            ret = RET_SUCCESS;

            // Registration alone raises nothing; the C# events fire only when RaiseRTEvent polls.
            ret = sdk.RegEvent((int)code);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        /// <summary>
        /// Raises each event that the terminal has queued since the last call. Returns a negative
        /// number when the connection is gone.
        /// </summary>
        public int RaiseRTEvent()
        {
            int ret;
            List<TerminalEvent> events;
            ret = RET_SUCCESS;

            // Polls only once, so the caller must call again to keep receiving events.
            ret = sdk.ReadEvents(out events);
            if (ret < RET_SUCCESS)
                return ret;

            foreach (TerminalEvent item in events)
            {
                // Values holds each kind's integers in a fixed order, and each case below picks
                // them by index.
                int[] v = item.Values;
                // Any kind not listed below is dropped without notice.
                switch (item.Kind)
                {
                    // Attendance values are 0 verify method, 1 state, 2 work code and 3 invalid
                    // flag. The handler's argument order differs, so IsInValid takes v[3] and
                    // WorkCode takes v[2].
                    case "Attendance":
                        if (OnAttTransaction != null)
                            OnAttTransaction(item.Pin, v[3], v[1], v[0], item.Time.Year, item.Time.Month, item.Time.Day, item.Time.Hour, item.Time.Minute, item.Time.Second, v[2]);
                        break;
                    case "Verify":
                        if (OnVerify != null)
                            OnVerify(v[0]);
                        break;
                    case "Door":
                        if (OnDoor != null)
                            OnDoor(v[0]);
                        break;
                    // Alarm values are 0 alarm type, 1 enroll number and 2 verified flag.
                    case "Alarm":
                        if (OnAlarm != null)
                            OnAlarm(v[0], v[1], v[2]);
                        break;
                    case "Card":
                        if (OnHIDNum != null)
                            OnHIDNum(v[0]);
                        break;
                    case "FingerFeature":
                        if (OnFingerFeature != null)
                            OnFingerFeature(v[0]);
                        break;
                    // EnrollFinger values are 0 finger index, 1 action result and 2 template
                    // length; Pin comes from the event itself.
                    case "EnrollFinger":
                        if (OnEnrollFinger != null)
                            OnEnrollFinger(item.Pin, v[0], v[1], v[2]);
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// The enrolment reports through real-time events, so they are registered first.
        /// </summary>
        public int StartEnroll(string Pin, int FingerId, int Flag)
        {
            int ret;
            ret = RET_SUCCESS;

            // Enrolment results arrive as EnrollFinger events, which reach subscribers only
            // through RaiseRTEvent, so the caller must poll after this call.
            ret = sdk.RegEvent((int)RegRTEventCode.AllEvent);
            if (ret < RET_SUCCESS)
                return ret;

            ret = sdk.StartEnroll(Pin, FingerId, Flag);
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int StartIdentify()
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.StartIdentify();
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }

        public int CancelOperation()
        {
            int ret;
            ret = RET_SUCCESS;

            ret = sdk.CancelOperation();
            if (ret < RET_SUCCESS)
                return ret;
            return ret;
        }
    }
}
