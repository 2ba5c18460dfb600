// STAND-IN for a stand-alone fingerprint/card terminal, a device that can't be had here.
// An in-memory terminal plugged in at an address: it stores what it is sent and hands it back.
// Its only fixed answers are its identity and capacities, plain defaults that a test may change.
// The calls at the end stand for what a person does at the terminal; while real-time events are
// registered, each queues its event for TerminalSdk.ReadEvents.
using System;
using System.Collections.Generic;

namespace TerminalStandIn
{
    public class Terminal
    {
        private static readonly List<Terminal> plugged = new List<Terminal>();

        public string IP;
        public int Port;
        public bool PoweredOn = true;
        public int CommPassword;
        public string SerialNumber = "STANDIN0001";
        public string FirmwareVersion = "Ver 1.0";
        public int UserCapacity = 3000;
        public int FingerCapacity = 5000;
        public Dictionary<string, string> Options = new Dictionary<string, string> { { "~Platform", "ZEM510" } };
        public Dictionary<int, int> Info = new Dictionary<int, int>();
        public DateTime Clock = DateTime.Now;
        public int UnlockSeconds;
        public int DoorState;
        public byte[] Firmware;
        public Dictionary<string, TerminalUser> Users = new Dictionary<string, TerminalUser>();
        public List<TerminalFinger> Fingers = new List<TerminalFinger>();
        public List<TerminalFace> Faces = new List<TerminalFace>();
        public List<TerminalRecord> Records = new List<TerminalRecord>();
        public Dictionary<int, string> TimeZones = new Dictionary<int, string>();
        public Dictionary<int, (DateTime Start, DateTime End, int Zone)> Holidays = new Dictionary<int, (DateTime Start, DateTime End, int Zone)>();
        public Dictionary<int, (int VerifyStyle, bool HolidayValid, int[] Zones)> Groups = new Dictionary<int, (int VerifyStyle, bool HolidayValid, int[] Zones)>();
        public Dictionary<int, int[]> UnlockGroups = new Dictionary<int, int[]>();
        public int EventMask;
        public List<TerminalEvent> Events = new List<TerminalEvent>();
        /// <summary>
        /// "", "Enroll" or "Identify".
        /// </summary>
        public string Mode = "";
        public TerminalFinger Enrolling;

        /// <summary>
        /// Plugs a new terminal in at ip:port, in place of any terminal there.
        /// </summary>
        public static Terminal Plug(string ip, int port = 4370)
        {
            Terminal terminal = new Terminal { IP = ip, Port = port };
            lock (plugged)
            {
                plugged.RemoveAll(t => t.IP == ip && t.Port == port);
                plugged.Add(terminal);
            }
            return terminal;
        }

        internal static Terminal At(string ip, int port)
        {
            lock (plugged)
            {
                return plugged.Find(t => t.IP == ip && t.Port == port);
            }
        }

        private void Queue(string kind, string pin, params int[] values)
        {
            if (EventMask != 0)
            {
                Events.Add(new TerminalEvent { Kind = kind, Pin = pin, Values = values, Time = Clock });
            }
        }

        /// <summary>
        /// A user verifies: the terminal keeps an attendance record, stamped with its clock. Refused
        /// says that the terminal refused the verification (outside the user's time zone, say).
        /// </summary>
        public void Verify(string pin, int verifyMethod, int state, int workCode = 0, bool refused = false)
        {
            Records.Add(new TerminalRecord { Pin = pin, Time = Clock, VerifyMethod = verifyMethod, State = state, WorkCode = workCode });
            Queue("Verify", pin, int.Parse(pin));
            Queue("Attendance", pin, verifyMethod, state, workCode, refused ? 1 : 0);
        }

        public void FailVerify()
        {
            Queue("Verify", "", -1);
        }

        public void Door(int eventCode, int doorState)
        {
            DoorState = doorState;
            Queue("Door", "", eventCode);
        }

        public void Alarm(int alarmType, int enrollNumber, int verified)
        {
            Queue("Alarm", "", alarmType, enrollNumber, verified);
        }

        public void SwipeCard(int cardNumber)
        {
            Queue("Card", "", cardNumber);
        }

        /// <summary>
        /// A finger on the reader. During an enrolment the terminal keeps it as the enrolled
        /// fingerprint and ends the enrolment.
        /// </summary>
        public void PlaceFinger(int score, byte[] template)
        {
            Queue("FingerFeature", "", score);
            if (Mode != "Enroll")
                return;
            Fingers.RemoveAll(f => f.Pin == Enrolling.Pin && f.Index == Enrolling.Index);
            Fingers.Add(new TerminalFinger { Pin = Enrolling.Pin, Index = Enrolling.Index, Flag = Enrolling.Flag, Data = template });
            Queue("EnrollFinger", Enrolling.Pin, Enrolling.Index, 0, template.Length);
            Mode = "";
        }
    }

    public class TerminalUser
    {
        public string Pin, Name, Password, CardNo, StartDate, EndDate;
        public int Privilege, Group, VerifyMode;
        public int[] Zones;
    }

    public class TerminalFinger
    {
        public string Pin;
        public int Index, Flag;
        public byte[] Data;
    }

    public class TerminalFace
    {
        public string Pin;
        public int Index, Size, Valid, Reserved, ActiveTime, VfCount;
        public byte[] Data;
    }

    public class TerminalRecord
    {
        public string Pin;
        public DateTime Time;
        public int VerifyMethod, State, WorkCode;
    }

    /// <summary>
    /// Kind is Attendance (Values: verify method, state, work code, 1 when refused), Verify (user
    /// id, -1 when it failed), Door (event code), Alarm (type, user, verified), Card (number),
    /// FingerFeature (score) or EnrollFinger (finger, result, template length).
    /// </summary>
    public class TerminalEvent
    {
        public string Kind, Pin;
        public int[] Values;
        public DateTime Time;
    }
}
