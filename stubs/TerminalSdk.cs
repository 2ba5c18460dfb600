// STAND-IN for the terminal maker's SDK, outside code that can't be had here: the calls that
// STDDevComm makes of one terminal, carried out on the in-memory Terminal of this folder.
// Each returns 0 on success or a negative error.
using System;
using System.Collections.Generic;

namespace TerminalStandIn
{
    public class TerminalSdk
    {
        public const int ErrNoTerminal = -1;
        public const int ErrNotConnected = -2;
        public const int ErrPassword = -3;
        public const int ErrNoData = -4;

        private Terminal device;

        /// <summary>
        /// False once the connection is ended or the terminal is powered off.
        /// </summary>
        public bool IsConnected
        {
            get { return device != null && device.PoweredOn; }
        }

        private int Do(Action<Terminal> action)
        {
            if (!IsConnected)
                return ErrNotConnected;
            action(device);
            return 0;
        }

        private int Get<T>(Func<Terminal, T> read, out T value)
        {
            value = default(T);
            if (!IsConnected)
                return ErrNotConnected;
            value = read(device);
            return 0;
        }

        private int DoUser(string pin, Action<TerminalUser> action)
        {
            TerminalUser user = null;
            if (!IsConnected)
                return ErrNotConnected;
            if (!device.Users.TryGetValue(pin, out user))
                return ErrNoData;
            action(user);
            return 0;
        }

        public int Connect(string ip, int port, int password)
        {
            Terminal terminal = Terminal.At(ip, port);
            if (terminal == null || !terminal.PoweredOn)
                return ErrNoTerminal;
            if (terminal.CommPassword != password)
                return ErrPassword;
            device = terminal;
            return 0;
        }

        public int Disconnect()
        {
            int ret = Do(t => t.EventMask = 0);
            device = null;
            return ret;
        }

        /// <summary>
        /// The terminal restarts; the connection ends.
        /// </summary>
        public int Restart()
        {
            int ret = Do(t => { t.EventMask = 0; t.Mode = ""; });
            device = null;
            return ret;
        }

        public int PowerOff()
        {
            int ret = Do(t => t.PoweredOn = false);
            device = null;
            return ret;
        }

        public int Unlock(int delaySeconds)
        {
            return Do(t => t.UnlockSeconds = delaySeconds);
        }

        public int GetOption(string name, out string value)
        {
            value = null;
            if (!IsConnected)
                return ErrNotConnected;
            return device.Options.TryGetValue(name, out value) ? 0 : ErrNoData;
        }

        public int SetOption(string name, string value)
        {
            return Do(t => t.Options[name] = value);
        }

        public int GetInfo(int code, out int value)
        {
            value = 0;
            if (!IsConnected)
                return ErrNotConnected;
            return device.Info.TryGetValue(code, out value) ? 0 : ErrNoData;
        }

        public int SetInfo(int code, int value)
        {
            return Do(t => t.Info[code] = value);
        }

        /// <summary>
        /// code: 1 users, 2 fingerprints, 3 faces, 4 user capacity, 5 fingerprint capacity.
        /// </summary>
        public int GetStatus(int code, out int value)
        {
            int ret = Get(t => code == 1 ? t.Users.Count : code == 2 ? t.Fingers.Count : code == 3 ? t.Faces.Count
                : code == 4 ? t.UserCapacity : code == 5 ? t.FingerCapacity : -1, out value);
            return value < 0 ? ErrNoData : ret;
        }

        public int GetFirmwareVersion(out string version)
        {
            return Get(t => t.FirmwareVersion, out version);
        }

        public int GetSerialNumber(out string serialNumber)
        {
            return Get(t => t.SerialNumber, out serialNumber);
        }

        public int GetIP(out string ip)
        {
            return Get(t => t.IP, out ip);
        }

        public int SetIP(string ip)
        {
            return Do(t => t.IP = ip);
        }

        public int SetTime(DateTime time)
        {
            return Do(t => t.Clock = time);
        }

        public int SetCommPassword(int password)
        {
            return Do(t => t.CommPassword = password);
        }

        public int GetRecords(out List<TerminalRecord> records)
        {
            return Get(t => new List<TerminalRecord>(t.Records), out records);
        }

        public int ClearRecords()
        {
            return Do(t => t.Records.Clear());
        }

        public int GetUsers(out List<TerminalUser> users)
        {
            return Get(t => new List<TerminalUser>(t.Users.Values), out users);
        }

        /// <summary>
        /// Adds the user, or changes the user of that PIN.
        /// </summary>
        public int SetUser(string pin, string name, string password, string cardNo, int privilege, int group, string startDate, string endDate)
        {
            return Do(t =>
            {
                TerminalUser user;
                if (!t.Users.TryGetValue(pin, out user))
                    t.Users[pin] = user = new TerminalUser { Pin = pin };
                user.Name = name;
                user.Password = password;
                user.CardNo = cardNo;
                user.Privilege = privilege;
                user.Group = group;
                user.StartDate = startDate;
                user.EndDate = endDate;
            });
        }

        public int SetUserVerifyMode(string pin, int verifyMode)
        {
            return DoUser(pin, u => u.VerifyMode = verifyMode);
        }

        public int SetUserGroup(string pin, int group)
        {
            return DoUser(pin, u => u.Group = group);
        }

        public int SetUserZones(string pin, int[] zones)
        {
            return DoUser(pin, u => u.Zones = zones);
        }

        public int DeleteUser(string pin)
        {
            return Do(t => t.Users.Remove(pin));
        }

        public int ClearUsers()
        {
            return Do(t => t.Users.Clear());
        }

        public int ClearAdministrators()
        {
            return Do(t =>
            {
                foreach (TerminalUser user in t.Users.Values)
                    user.Privilege = 0;
            });
        }

        public int GetFinger(string pin, int index, out TerminalFinger finger)
        {
            int ret = Get(t => t.Fingers.Find(f => f.Pin == pin && f.Index == index), out finger);
            return ret == 0 && finger == null ? ErrNoData : ret;
        }

        public int GetFingers(out List<TerminalFinger> fingers)
        {
            return Get(t => new List<TerminalFinger>(t.Fingers), out fingers);
        }

        public int SetFinger(string pin, int index, int flag, byte[] data)
        {
            return Do(t =>
            {
                t.Fingers.RemoveAll(f => f.Pin == pin && f.Index == index);
                t.Fingers.Add(new TerminalFinger { Pin = pin, Index = index, Flag = flag, Data = data });
            });
        }

        public int DeleteFingers(string pin)
        {
            return Do(t => t.Fingers.RemoveAll(f => f.Pin == pin));
        }

        public int ClearFingers()
        {
            return Do(t => t.Fingers.Clear());
        }

        public int GetFaces(out List<TerminalFace> faces)
        {
            return Get(t => new List<TerminalFace>(t.Faces), out faces);
        }

        public int SetFace(TerminalFace face)
        {
            return Do(t =>
            {
                t.Faces.RemoveAll(f => f.Pin == face.Pin && f.Index == face.Index);
                t.Faces.Add(face);
            });
        }

        public int DeleteFace(string pin, int index)
        {
            return Do(t => t.Faces.RemoveAll(f => f.Pin == pin && f.Index == index));
        }

        public int ClearFaces()
        {
            return Do(t => t.Faces.Clear());
        }

        /// <summary>
        /// Clears the users, fingerprints, faces and attendance records.
        /// </summary>
        public int ClearData()
        {
            return Do(t =>
            {
                t.Users.Clear();
                t.Fingers.Clear();
                t.Faces.Clear();
                t.Records.Clear();
            });
        }

        public int SetTimeZone(int id, string week)
        {
            return Do(t => t.TimeZones[id] = week);
        }

        public int ClearTimeZones()
        {
            return Do(t => t.TimeZones.Clear());
        }

        public int SetHoliday(int index, DateTime start, DateTime end, int zone)
        {
            return Do(t => t.Holidays[index] = (start, end, zone));
        }

        public int ClearHolidays()
        {
            return Do(t => t.Holidays.Clear());
        }

        public int SetGroup(int id, int verifyStyle, bool holidayValid, int[] zones)
        {
            return Do(t => t.Groups[id] = (verifyStyle, holidayValid, zones));
        }

        public int ClearGroups()
        {
            return Do(t => t.Groups.Clear());
        }

        public int SetUnlockGroup(int id, int[] groups)
        {
            return Do(t => t.UnlockGroups[id] = groups);
        }

        public int ClearUnlockGroups()
        {
            return Do(t => t.UnlockGroups.Clear());
        }

        public int GetDoorState(out int state)
        {
            return Get(t => t.DoorState, out state);
        }

        public int UpdateFirmware(byte[] data)
        {
            return Do(t => t.Firmware = data);
        }

        public int RegEvent(int eventMask)
        {
            return Do(t => t.EventMask = eventMask);
        }

        /// <summary>
        /// Hands over the events queued since the last call.
        /// </summary>
        public int ReadEvents(out List<TerminalEvent> events)
        {
            return Get(t =>
            {
                List<TerminalEvent> queued = t.Events;
                t.Events = new List<TerminalEvent>();
                return queued;
            }, out events);
        }

        public int StartEnroll(string pin, int finger, int flag)
        {
            return Do(t =>
            {
                t.Mode = "Enroll";
                t.Enrolling = new TerminalFinger { Pin = pin, Index = finger, Flag = flag };
            });
        }

        public int StartIdentify()
        {
            return Do(t => t.Mode = "Identify");
        }

        public int CancelOperation()
        {
            return Do(t => t.Mode = "");
        }
    }
}
