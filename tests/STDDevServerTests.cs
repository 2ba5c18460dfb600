using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using OBMEVAN.Data.Model;
using OBMEVAN.Data.Model.PullSDK;
using OBMEVAN.MachinesManager;
using TerminalStandIn;
using Xunit;

/// <summary>
/// Each test plugs a fresh stand-in terminal in at 127.0.0.1 and plays only the terminal's side.
/// </summary>
public class STDDevServerTests
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so these fields are never shared between
    /// tests; device is the same object the server later exposes as DevInfo.
    /// </summary>
    private readonly Terminal terminal = Terminal.Plug("127.0.0.1");
    private readonly ObjDevice device = new ObjDevice { ID = 7, IP = "127.0.0.1" };
    private readonly STDDevServer server = new STDDevServer();

    /// <summary>
    /// Calling it twice in one test, as ReadsDeviceParametersIntoMachines does, initializes and
    /// connects again without failing.
    /// </summary>
    private STDDevServer Connected()
    {
        Assert.True(server.InitDevice(device));
        Assert.Equal(0, server.Connect());
        return server;
    }

    /// <summary>
    /// The badge number is the pin as text and the password is "pw" plus the pin, e.g. User(2,
    /// "Bob") gives badge "2" and password "pw2"; later reads are compared against these.
    /// </summary>
    private static UserInfo User(int pin, string name, string cardNo = "", int group = 0)
    {
        return new UserInfo { UserId = pin, BadgeNumber = pin.ToString(), Name = name, CardNo = cardNo, PassWord = "pw" + pin, MorecardGroupId = group };
    }

    [Fact]
    public void CallsBeforeInitDeviceReturnNotInitialized()
    {
        string value;
        // A null device is refused and the server stays uninitialized, so the later calls expect
        // -999, except the empty template list, which still returns 0; DevInfo stays null.
        Assert.False(server.InitDevice(null));
        Assert.Equal(-999, server.Connect());
        Assert.Equal(-999, server.STD_GetSysOption("VOLUME", out value));
        Assert.Equal(-999, server.STD_ClearUser());
        Assert.Equal(0, server.STD_SetUserFPTemplate(new List<Template>()));
        Assert.Null(server.DevInfo);
    }

    [Fact]
    public void ConnectsAndDisconnects()
    {
        Connected();
        Assert.True(server.IsConnected);
        Assert.Same(device, server.DevInfo);
        Assert.Equal(0, server.Disconnect());
        Assert.False(server.IsConnected);
    }

    [Fact]
    public void ConnectFailsWhereNoTerminalIs()
    {
        device.IP = "127.0.0.3";
        server.InitDevice(device);
        Assert.True(server.Connect() < 0);
        Assert.False(server.IsConnected);
    }

    [Theory]
    [InlineData("ZEM560_TFT", 125)]
    [InlineData("ZEM500", 125)]
    [InlineData("ZEM600", 5)]
    [InlineData("ZEM", 5)]
    public void OpenDoorRescalesOnlyOnZem500And560(string platform, int expected)
    {
        // The door is asked to open for 5 seconds; on ZEM560_TFT and ZEM500 the Terminal records
        // 125, 25 times the value, while on ZEM600 and plain ZEM the 5 passes through unchanged.
        device.Platform = platform;
        Assert.Equal(0, Connected().OpenDoor(DoorType.Door1, 5));
        Assert.Equal(expected, terminal.UnlockSeconds);
    }

    [Fact]
    public void SetsAndGetsOneSystemOption()
    {
        string value;
        // The option value travels as a string both ways and comes back unchanged.
        Assert.Equal(0, Connected().STD_SetSysOption("VOLUME", "67"));
        Assert.Equal(0, server.STD_GetSysOption("VOLUME", out value));
        Assert.Equal("67", value);
    }

    [Fact]
    public void ReadsDeviceParametersIntoMachines()
    {
        Connected();
        // One user is stored first so usercount reads 1; the options and the device-info value set
        // below feed the fields asserted after the read.
        server.STD_SetUserInfo(new List<UserInfo> { User(1, "Ann") }, new Dictionary<int, int>());
        server.STD_SetSysOption("~ZKFPVersion", "10");
        server.STD_SetSysOption("NetMask", "255.255.255.0");
        // A gateway option that is not an address ends up as a null gateway, not as text.
        server.STD_SetSysOption("GATEIPAddress", "not an address");
        server.STD_SetSysOption("NoDisplayFun", "1");
        server.STD_SetSysOption("NewVoice", "3");
        server.STD_SetDeviceInfo(DeviceInfoCode.Device_MachineNo, 4);
        Machines model = new Machines();

        // The read reports a negative code here, yet the assertions below show the fields were
        // filled in.
        Assert.True(Connected().STD_GetDeviceParam(model) < 0);

        // platform, sn, firmware, user capacity and door count are the Terminal's own defaults;
        // FpVersion comes from ~ZKFPVersion, MachineNumber from Device_MachineNo and UILanguage
        // from NewVoice, while Baudrate reads 0 with no baud-rate info set.
        Assert.Equal("ZEM510", model.platform);
        Assert.Equal("STANDIN0001", model.sn);
        Assert.Equal("Ver 1.0", model.FirmwareVersion);
        Assert.Equal(3000, model.max_user_count);
        Assert.Equal(1, model.usercount);
        Assert.Equal("127.0.0.1", model.IP);
        Assert.Equal("255.255.255.0", model.subnet_mask);
        Assert.Null(model.gateway);
        Assert.Equal(10, model.FpVersion);
        Assert.Equal(4, model.MachineNumber);
        Assert.Equal(3, model.UILanguage);
        Assert.Equal(0, model.Baudrate);
        Assert.Equal(1, model.door_count);
    }

    [Fact]
    public void CardOnlyTerminalHasNoFingerprintVersion()
    {
        // ~CardFun set to 1 marks a card-only machine, and FpVersion then reads 0 even though
        // ~ZKFPVersion is 10.
        Connected().STD_SetSysOption("~ZKFPVersion", "10");
        server.STD_SetSysOption("~CardFun", "1");
        Machines model = new Machines();
        server.STD_GetDeviceParam(model);
        Assert.Equal(1, model.IsOnlyRFMachine);
        Assert.Equal(0, model.FpVersion);
    }

    [Theory]
    [InlineData("ZEM560_TFT", true, 30)]
    [InlineData("ZEM560", false, 12)]
    public void IdleTimeComesFromFreeTimeOnTftAndFromDeviceInfoElsewhere(string platform, bool isTFT, int freeTime)
    {
        // ~Platform is set on the Terminal before connecting; a _TFT platform makes IsTFTMachine
        // true.
        terminal.Options["~Platform"] = platform;
        Connected().STD_SetSysOption("FreeTime", "30");
        server.STD_SetDeviceInfo(DeviceInfoCode.Device_FreeOffKind, 2);
        server.STD_SetDeviceInfo(DeviceInfoCode.Device_FreeOffSet, 12);
        Machines model = new Machines();
        // On TFT the idle time is the FreeTime option (30) and FreeType reads 0; elsewhere
        // FreeTime is Device_FreeOffSet (12) and FreeType is Device_FreeOffKind (2).
        server.STD_GetDeviceParam(model);
        Assert.Equal(isTFT, model.IsTFTMachine);
        Assert.Equal(freeTime, model.FreeTime);
        Assert.Equal(isTFT ? 0 : 2, model.FreeType);
    }

    [Theory]
    [InlineData(RS232_Baudrate.R1200, 1200)]
    [InlineData(RS232_Baudrate.R2400, 2400)]
    [InlineData(RS232_Baudrate.R4800, 4800)]
    [InlineData(RS232_Baudrate.R9600, 9600)]
    [InlineData(RS232_Baudrate.R19200, 19200)]
    [InlineData(RS232_Baudrate.R38400, 38400)]
    [InlineData(RS232_Baudrate.R57600, 57600)]
    [InlineData(RS232_Baudrate.R115200, 115200)]
    [InlineData((RS232_Baudrate)99, 115200)]
    public void MapsTheBaudRate(RS232_Baudrate code, int baudrate)
    {
        // Each known RS232_Baudrate code maps to its rate, and an unknown code such as 99 falls
        // back to 115200.
        Connected().STD_SetDeviceInfo(DeviceInfoCode.Device_RS232Baudrate, (int)code);
        Machines model = new Machines();
        server.STD_GetDeviceParam(model);
        Assert.Equal(baudrate, model.Baudrate);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WritesMachinesParametersThatReadBack(bool isTFT)
    {
        // FreeType is written as 1 but is left out of the reflected list, because it reads back
        // differently by platform.
        Machines written = new Machines { IsTFTMachine = isTFT, FpVersion = 10, FP1_1Threshold = 15, FP1_NThreshold = 35, Face1_1Threshold = 70,
            Face1_NThreshold = 80, Only1_1Mode = 1, OnlyCheckCard = 1, MifireMustRegistered = 1, RFCardOn = 1, Mifire = 1, MifireId = 1,
            FreeType = 1, FreeTime = 20, DateFormat = 2, UILanguage = 3, VoiceTipsOn = 1, VRYVH = 1, KeyPadBeep = 1,
            TOMenu = 60, VOLUME = 67, NetOn = 1, RS232On = 1, RS485On = 1 };
        terminal.Options["~Platform"] = isTFT ? "ZEM560_TFT" : "ZEM560";
        Assert.Equal(0, Connected().STD_SetDeviceParam(written));

        Machines read = new Machines();
        server.STD_GetDeviceParam(read);
        // Each named public field of Machines is compared by reflection, so a renamed field makes
        // GetField return null and the test fails with an exception.
        foreach (string name in new[] { "FpVersion", "FP1_1Threshold", "FP1_NThreshold", "Face1_1Threshold", "Face1_NThreshold", "Only1_1Mode",
            "OnlyCheckCard", "MifireMustRegistered", "RFCardOn", "Mifire", "MifireId", "FreeTime", "DateFormat", "UILanguage",
            "VoiceTipsOn", "VRYVH", "KeyPadBeep", "TOMenu", "VOLUME", "NetOn", "RS232On", "RS485On" })
        {
            FieldInfo field = typeof(Machines).GetField(name);
            Assert.Equal(field.GetValue(written), field.GetValue(read));
        }
        // On a TFT platform FreeType reads 0 whatever was written, as in the idle-time read;
        // elsewhere the written 1 comes back.
        Assert.Equal(isTFT ? 0 : 1, read.FreeType);
    }

    [Theory]
    [InlineData(0, "2")]
    [InlineData(1, "0")]
    [InlineData(2, "1")]
    public void WritesDoorParametersThatReadBackWithTheSensorShifted(int sensorStatus, string deviceSensorMode)
    {
        AccDoor written = new AccDoor { door_sensor_status = sensorStatus, sensor_delay = 10, readerIOState = 1, lock_delay = 5,
            DoorSensorTimeout = 30, ERRTimes = 3, SRBOn = 1 };
        // The Terminal's DSM option holds the sensor status rotated, 0 stored as 2, 1 as 0 and 2
        // as 1, i.e. (status + 2) mod 3, and the read turns it back into the original status.
        Assert.Equal(0, Connected().STD_SetDoorParam(written));
        Assert.Equal(deviceSensorMode, terminal.Options["DSM"]);

        AccDoor read = new AccDoor();
        Assert.Equal(0, server.STD_GetDoorParam(read));
        // The seven values are compared as one array, so a mismatch shows which position differs.
        Assert.Equal(new[] { sensorStatus, 10, 1, 5, 30, 3, 1 },
            new[] { read.door_sensor_status, read.sensor_delay, read.readerIOState, read.lock_delay, read.DoorSensorTimeout, read.ERRTimes, read.SRBOn });
    }

    [Fact]
    public void WritesWiegandFormatThatReadsBack()
    {
        STD_WiegandFmt written = new STD_WiegandFmt { OutWiegandFmt = "Wiegand26", OutFailureId = 1, OutAreaCode = 2, OutPulseInterval = 3,
            OutPulseWidth = 4, OutContent = 5, InWiegandFmt = "Wiegand34", InBitCount = 34, InPulseWidth = 6, InPulseInterval = 7, InContent = 8 };
        STD_WiegandFmt read;
        Assert.Equal(0, Connected().STD_SetWiegandFmt(written));
        Assert.Equal(0, server.STD_GetWiegandFmt(out read));
        // Every public field of STD_WiegandFmt, output and input settings alike, must survive the
        // write and the read.
        foreach (FieldInfo field in typeof(STD_WiegandFmt).GetFields())
            Assert.Equal(field.GetValue(written), field.GetValue(read));
    }

    [Fact]
    public void FailingWiegandReadLeavesTheFormatNull()
    {
        STD_WiegandFmt read;
        // Only WiegandFmt is set, so the other Wiegand options are absent and the read fails; on
        // failure the out parameter is null, not a half-filled object.
        Connected().STD_SetSysOption("WiegandFmt", "Wiegand26");
        Assert.True(server.STD_GetWiegandFmt(out read) < 0);
        Assert.Null(read);
    }

    [Fact]
    public void SetsTheClock()
    {
        DateTime time = new DateTime(2026, 3, 7, 8, 30, 0);
        // The Terminal's Clock is compared whole, so date and time must arrive unshifted to the
        // second.
        Assert.Equal(0, Connected().STD_SetDeviceTime(time));
        Assert.Equal(time, terminal.Clock);
    }

    [Fact]
    public void SetsIpAddressSubnetMaskAndGateway()
    {
        Connected();
        Assert.Equal(0, server.STD_SetSubnetMask("255.255.0.0"));
        Assert.Equal(0, server.STD_SetGateWay("127.0.0.254"));
        // The address is changed last, after mask and gateway; all three are then read straight
        // from the Terminal.
        Assert.Equal(0, server.STD_SetIpAddress("127.0.0.2"));
        Assert.Equal(new[] { "127.0.0.2", "255.255.0.0", "127.0.0.254" }, new[] { terminal.IP, terminal.Options["NetMask"], terminal.Options["GATEIPAddress"] });
    }

    [Fact]
    public void SetCommPasswordRefusesTheOldPasswordLater()
    {
        // Connect takes the password from the device object on each call: once the Terminal stores
        // 1234, connecting with the old CommPassword fails, and it succeeds after
        // device.CommPassword becomes 1234.
        Assert.Equal(0, Connected().STD_SetDeviceCommPwd(1234));
        server.Disconnect();
        Assert.True(server.Connect() < 0);
        device.CommPassword = 1234;
        Assert.Equal(0, server.Connect());
    }

    [Fact]
    public void CountsRecordsAndSetsOneDeviceInfoValue()
    {
        int count;
        Connected().STD_SetUserInfo(new List<UserInfo> { User(1, "Ann"), User(2, "Bob") }, new Dictionary<int, int>());
        // MDSC_User_Count counts the two users just uploaded.
        Assert.Equal(0, server.STD_GetRecordCount(MachineDataStatusCode.MDSC_User_Count, out count));
        Assert.Equal(2, count);
        Assert.Equal(0, server.STD_SetDeviceInfo(DeviceInfoCode.Device_DateFormat, 3));
        // The value lands in the Terminal's Info table under the DeviceInfoCode's integer value.
        Assert.Equal(3, terminal.Info[(int)DeviceInfoCode.Device_DateFormat]);
    }

    [Fact]
    public void RebootsAndShutsDown()
    {
        // Rebooting drops the connection but leaves the Terminal up, so Connect succeeds again;
        // shutting down powers it off and Connect then fails.
        Assert.Equal(0, Connected().RebootDevice());
        Assert.False(server.IsConnected);
        Assert.Equal(0, server.Connect());
        Assert.Equal(0, server.STD_ShutdownDevice());
        Assert.False(terminal.PoweredOn);
        Assert.True(server.Connect() < 0);
    }

    [Fact]
    public void ReadsTheDoorState()
    {
        int state;
        // STD_GetDoorState returns the state given to the Terminal as its integer value.
        terminal.Door(4, (int)DOOR_STATE.MDOOR_NC);
        Assert.Equal(0, Connected().STD_GetDoorState(out state));
        Assert.Equal((int)DOOR_STATE.MDOOR_NC, state);
    }

    [Fact]
    public void ClearsDataInitializesAndClearsAdministrators()
    {
        Connected();
        UserInfo admin = User(1, "Ann");
        admin.Privilege = 14;
        server.STD_SetUserInfo(new List<UserInfo> { admin }, new Dictionary<int, int>());
        // Clearing administrators keeps the user but sets Privilege 14 back to 0.
        Assert.Equal(0, server.STD_ClearAdministrators());
        Assert.Equal(0, terminal.Users["1"].Privilege);

        // A record and a time zone are added so the clear below has something to remove.
        terminal.Verify("1", 0, 0);
        Dictionary<int, Dictionary<int, string>> map;
        int holidayZone;
        server.STD_SetTimeZone(new List<AccTimeseg> { Segment(4, 8, 17) }, out map, out holidayZone);
        // STD_ClearKeeperData empties users and records, and it leaves only time zone 1, unlock
        // combination 1 holding group 1, and group 1 with zones 1, 0, 0.
        Assert.Equal(0, server.STD_ClearKeeperData());
        Assert.Empty(terminal.Users);
        Assert.Empty(terminal.Records);
        Assert.Equal(new[] { 1 }, terminal.TimeZones.Keys);
        Assert.Equal(new[] { 1 }, terminal.UnlockGroups[1]);
        Assert.Equal(new[] { 1, 0, 0 }, terminal.Groups[1].Zones);

        server.STD_SetUserInfo(new List<UserInfo> { admin }, new Dictionary<int, int>());
        server.STD_SetUserFaceTemplate(new List<FaceTemp> { new FaceTemp { Pin = 1, Template = new byte[] { 1 } } });
        // Initializing device data removes users and their face templates.
        Assert.Equal(0, server.STD_InitializeDeviceData());
        Assert.Empty(terminal.Users);
        Assert.Empty(terminal.Faces);
    }

    [Fact]
    public void UpdatesFirmwareFromAFile()
    {
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
        // The file's bytes reach the Terminal unchanged.
        Assert.Equal(0, Connected().STD_UpdateFirmware(file));
        Assert.Equal(new byte[] { 1, 2, 3 }, terminal.Firmware);
    }

    [Fact]
    public void UploadsReadsSetsVerifyModesDeletesAndClearsUsers()
    {
        // Ann is in group 6 with card 5001; the second user has a blank name and card "0".
        List<UserInfo> users = new List<UserInfo> { User(1, "Ann", "5001", 6), User(2, " ", "0") };
        List<UserInfo> read;
        Assert.Equal(0, Connected().STD_SetUserInfo(users, new Dictionary<int, int> { { 6, 2 } }));
        Assert.Equal(0, server.STD_GetAllUserInfo(out read));
        // A blank name reads back as the badge number "2", and card "0" reads back empty.
        Assert.Equal(new[] { "1", "Ann", "5001", "pw1", "2", "2", "", "pw2" },
            new[] { read[0].BadgeNumber, read[0].Name, read[0].CardNo, read[0].PassWord, read[1].BadgeNumber, read[1].Name, read[1].CardNo, read[1].PassWord });
        // Group 6 maps through { 6: 2 } to terminal group 2, while group 0, absent from the map,
        // lands in group 1.
        Assert.Equal(new[] { 2, 1 }, new[] { terminal.Users["1"].Group, terminal.Users["2"].Group });

        // Verify modes are keyed by user id, so user 2 gets mode 3.
        Assert.Equal(0, server.STD_SetUserVerifyMode(new Dictionary<int, int> { { 2, 3 } }));
        Assert.Equal(3, terminal.Users["2"].VerifyMode);
        // Deleting by UserInfo leaves only the other user, and ClearUser then removes the rest.
        Assert.Equal(0, server.STD_DeleteUserInfo(new List<UserInfo> { users[0] }));
        Assert.Equal(new[] { "2" }, terminal.Users.Keys);
        Assert.Equal(0, server.STD_ClearUser());
        Assert.Empty(terminal.Users);
    }

    [Theory]
    [InlineData(10)]
    [InlineData(9)]
    public void UploadsReadsDeletesAndClearsFingerprintsOfTheDeviceVersion(int fpVersion)
    {
        // device.FPVersion picks which template field goes to the Terminal: TEMPLATE4 ({4, 4}) for
        // version 10, TEMPLATE3 ({3, 3}) for 9.
        device.FPVersion = fpVersion;
        byte[] data = fpVersion == 10 ? new byte[] { 4, 4 } : new byte[] { 3, 3 };
        List<Template> templates = new List<Template> { new Template { Pin = "1", FINGERID = 17, Valid = 3, TEMPLATE3 = new byte[] { 3, 3 }, TEMPLATE4 = new byte[] { 4, 4 } } };
        Template read;
        List<Template> all;
        Assert.Equal(0, Connected().STD_SetUserFPTemplate(templates));
        Assert.Equal(data, terminal.Fingers[0].Data);

        // Uploaded with FINGERID 17, the template is found at finger 1 and reads back as FINGERID
        // 1; TempPlate and the version's field both hold the data while the other field stays
        // null.
        Assert.Equal(0, server.STD_GetUserFpTemplate(1, 1, out read));
        Assert.Equal(new object[] { "1", 1, (short)3, data, data }, new object[] { read.Pin, read.FINGERID, read.Valid, read.TempPlate, fpVersion == 10 ? read.TEMPLATE4 : read.TEMPLATE3 });
        Assert.Null(fpVersion == 10 ? read.TEMPLATE3 : read.TEMPLATE4);
        Assert.Equal(0, server.STD_GetAllUserTemplate(out all));
        Assert.Single(all);

        // Deleting by user removes that user's fingerprints; ClearUserFPTemplate is checked after
        // uploading them again.
        Assert.Equal(0, server.STD_DeleteUserFPTemplate(new List<UserInfo> { User(1, "Ann") }));
        Assert.Empty(terminal.Fingers);
        server.STD_SetUserFPTemplate(templates);
        Assert.Equal(0, server.STD_ClearUserFPTemplate());
        Assert.Empty(terminal.Fingers);
    }

    [Fact]
    public void UploadsOnlyZkFacesAndReadsDeletesAndClearsThem()
    {
        // Only the first face has the default FaceType 0; the second, with FaceType 1, is not
        // sent, so the Terminal holds one face.
        List<FaceTemp> faces = new List<FaceTemp> { new FaceTemp { Pin = 1, FaceId = 50, Size = 2, Valid = 1, Template = new byte[] { 9, 8 } },
            new FaceTemp { Pin = 2, Template = new byte[] { 1 }, FaceType = 1 } };
        List<FaceTemp> read;
        Assert.Equal(0, Connected().STD_SetUserFaceTemplate(faces));
        Assert.Single(terminal.Faces);
        Assert.Equal(0, server.STD_GetAllUserFaceTemplate(out read));
        // Pin reads back as the long 1L, and FaceId, Size, Valid and Template keep their uploaded
        // values.
        Assert.Equal(new object[] { 1L, 50, 2, 1, new byte[] { 9, 8 } }, new object[] { read[0].Pin, read[0].FaceId, read[0].Size, read[0].Valid, read[0].Template });

        // Deleting with both faces succeeds even though only one was stored.
        Assert.Equal(0, server.STD_DeleteUserFaceTemplate(faces));
        Assert.Empty(terminal.Faces);
        server.STD_SetUserFaceTemplate(faces);
        Assert.Equal(0, server.STD_ClearUserFaceTemplate());
        Assert.Empty(terminal.Faces);
    }

    [Fact]
    public void DownloadsAndClearsAttendanceRecords()
    {
        // Both records get this Clock time; the second carries state 1 and work code 5.
        terminal.Clock = new DateTime(2026, 3, 7, 8, 30, 0);
        terminal.Verify("1", 1, 0);
        terminal.Verify("2", 0, 1, 5);
        List<ObjTransAction> records;
        Assert.Equal(0, Connected().STD_GetAllTransaction(out records));
        // Records come back in the order they were made, so records[1] is user 2.
        Assert.Equal(new object[] { "2", terminal.Clock, 0, 1, 5 }, new object[] { records[1].Pin, records[1].Time, records[1].VerifyMethod, records[1].State, records[1].WorkCode });
        Assert.Equal(2, records.Count);
        Assert.Equal(0, server.STD_ClearGLog());
        Assert.Empty(terminal.Records);
    }

    /// <summary>
    /// A segment whose first interval (and first holiday interval) is from-to every day, and
    /// whose other intervals are empty.
    /// </summary>
    private static AccTimeseg Segment(int id, int from, int to)
    {
        AccTimeseg segment = new AccTimeseg { id = id };
        // Names ending in start1 or end1, holiday ones included, match by suffix, and every other
        // DateTime? field gets 00:00 so its start equals its end; e.g. Segment(4, 8, 17) gives
        // monday_start1 08:00 and monday_end1 17:00.
        foreach (FieldInfo field in typeof(AccTimeseg).GetFields())
        {
            if (field.FieldType == typeof(DateTime?))
                field.SetValue(segment, new DateTime(2026, 1, 1, field.Name.EndsWith("start1") ? from : field.Name.EndsWith("end1") ? to : 0, 0, 0));
        }
        return segment;
    }

    [Fact]
    public void UploadsTimeZonesUsersZonesHolidaysAndDoorGroups()
    {
        DateTime day = new DateTime(2026, 10, 1);
        AccTimeseg segment = Segment(4, 8, 17);
        // Sunday's first interval is made empty and Monday gets a second interval from 18:00 to
        // 20:00, so segment 4 yields two interval zones and one holiday zone.
        segment.sunday_end1 = segment.sunday_start1;
        segment.monday_start2 = day.AddHours(18);
        segment.monday_end2 = day.AddHours(20);
        // Zone strings are seven days of HHMMHHMM, so office is 08:00 to 17:00 every day.
        string office = string.Concat(System.Linq.Enumerable.Repeat("08001700", 7));
        Connected().STD_SetUserInfo(new List<UserInfo> { User(1, "Ann") }, new Dictionary<int, int>());
        Assert.Equal(0, server.STD_SetUserTimeZone(new List<ObjUserAuthorize> { new ObjUserAuthorize { Pin = "1", AuthTimeSegId = 4 } },
            new List<AccTimeseg> { segment }, new List<AccHolidays> { new AccHolidays { start_date = day, end_date = day } },
            new List<AccDoor> { new AccDoor { lock_active_id = 4, opendoor_type = 6 } }));

        // Zone 1 is open all day every day; zone 2 holds the first intervals with Sunday empty;
        // zone 3 holds the second intervals, Monday 18:00 to 20:00 only; zone 4 holds the holiday
        // intervals, all days 08:00 to 17:00.
        Assert.Equal(new[] { 1, 2, 3, 4 }, terminal.TimeZones.Keys);
        Assert.Equal(new[] { "00002359000023590000235900002359000023590000235900002359", "00000000" + office.Substring(8),
            "0000000018002000" + office.Substring(16).Replace("08001700", "00000000"), office }, terminal.TimeZones.Values);
        // User 1, authorized for segment 4, gets both of its interval zones.
        Assert.Equal(new[] { 2, 3 }, terminal.Users["1"].Zones);
        // The first holiday entry holds the day as start and end, tied to holiday zone 4.
        Assert.Equal((day, day, 4), terminal.Holidays[1]);
        // All five groups take the door's opendoor_type 6 as verify style and the zones of segment
        // 4, named by lock_active_id.
        for (int group = 1; group <= 5; group++)
        {
            Assert.Equal(6, terminal.Groups[group].VerifyStyle);
            Assert.Equal(new[] { 2, 3, 0 }, terminal.Groups[group].Zones);
        }

        Dictionary<int, Dictionary<int, string>> map;
        int holidayZone;
        AccTimeseg noHoliday = Segment(5, 9, 12);
        // An empty holiday interval means no holiday zone is made, so holidayZone is 0.
        noHoliday.holidaytype1_end1 = noHoliday.holidaytype1_start1;
        Assert.Equal(0, server.STD_SetTimeZone(new List<AccTimeseg> { noHoliday }, out map, out holidayZone));
        Assert.Equal(0, holidayZone);
        // The map goes from segment id to zone number to zone string; numbering starts again at 2,
        // overwriting zone 2 with 09:00 to 12:00.
        Assert.Equal(new[] { 2 }, map[5].Keys);
        Assert.StartsWith("09001200", terminal.TimeZones[2]);
    }

    [Fact]
    public void UploadsUnlockCombinationsGroupsAndGroupZones()
    {
        // Combination 10 holds groups 7 and 8, and combination 11 holds group 8.
        List<AccMorecardGroup> groups = new List<AccMorecardGroup> { new AccMorecardGroup { comb_id = 10, group_id = 7 },
            new AccMorecardGroup { comb_id = 10, group_id = 8 }, new AccMorecardGroup { comb_id = 11, group_id = 8 } };
        Dictionary<int, int> map;
        Assert.Equal(0, Connected().STD_SetUnlockGroup(groups, out map));
        // Groups get terminal numbers from 2 in order of first sight, 7 to 2 and 8 to 3;
        // combinations likewise become unlock groups 2 and 3, each listing terminal group numbers.
        Assert.Equal(new Dictionary<int, int> { { 7, 2 }, { 8, 3 } }, map);
        Assert.Equal(new[] { 2, 3 }, terminal.UnlockGroups[2]);
        Assert.Equal(new[] { 3 }, terminal.UnlockGroups[3]);

        List<UserInfo> users = new List<UserInfo> { User(1, "Ann", "", 8) };
        // SetUserInfo places user 1 by the map, group 8 to 3, and SetUserGroup moves them once
        // MorecardGroupId changes to 7.
        Assert.Equal(0, server.STD_SetUserInfo(users, map));
        Assert.Equal(3, terminal.Users["1"].Group);
        users[0].MorecardGroupId = 7;
        Assert.Equal(0, server.STD_SetUserGroup(users, map));
        Assert.Equal(2, terminal.Users["1"].Group);

        // Group 3 gets verify style 9 with holidays valid.
        Assert.Equal(0, server.STD_SetGroupTZ(groups, map, 9));
        Assert.Equal((9, true), (terminal.Groups[3].VerifyStyle, terminal.Groups[3].HolidayValid));
    }

    [Fact]
    public void AccessRightsPastTheTerminalsLimitsThrowBeforeAnythingIsSent()
    {
        Dictionary<int, Dictionary<int, string>> map;
        Dictionary<int, int> groupMap;
        int holidayZone;
        List<AccTimeseg> segments = new List<AccTimeseg>();
        // Each Segment has a first interval and a holiday interval, so 49 segments need 49
        // interval zones plus the holiday zone and zone 1, 51 in all, and the call throws before
        // any zone reaches the Terminal.
        for (int i = 0; i < 49; i++)
            segments.Add(Segment(100 + i, 8, 17));
        Connected();
        Assert.Throws<ArgumentException>(() => server.STD_SetUserTimeZone(new List<ObjUserAuthorize>(), segments, new List<AccHolidays> { new AccHolidays() }, null));
        Assert.Empty(terminal.TimeZones);
        segments.RemoveAt(0);
        // With 48 segments the same count is 50, which is accepted.
        Assert.Equal(0, server.STD_SetTimeZone(segments, out map, out holidayZone));
        Assert.Equal(50, terminal.TimeZones.Count);

        List<AccMorecardGroup> groups = new List<AccMorecardGroup>();
        for (int i = 0; i < 10; i++)
            groups.Add(new AccMorecardGroup { comb_id = i, group_id = i % 4 });
        Assert.Throws<ArgumentException>(() => server.STD_SetUnlockGroup(groups, out groupMap));
        // Folding combination 0 into 1 leaves nine combinations, but a fifth distinct group, 9, is
        // refused too; neither refused attempt sends anything.
        groups[0].comb_id = 1;
        groups.Add(new AccMorecardGroup { comb_id = 1, group_id = 9 });
        Assert.Throws<ArgumentException>(() => server.STD_SetUnlockGroup(groups, out groupMap));
        Assert.Empty(terminal.UnlockGroups);
        groups.RemoveAt(10);
        // Nine combinations with four groups pass.
        Assert.Equal(0, server.STD_SetUnlockGroup(groups, out groupMap));
        Assert.Equal(9, terminal.UnlockGroups.Count);
    }

    private List<ObjRTLogInfo> Poll()
    {
        // errorNo is passed by reference, and Poll requires it to equal the number of logs
        // returned.
        int errorNo = 0;
        List<ObjRTLogInfo> logs = server.GetRTLogs(ref errorNo);
        Assert.Equal(logs.Count, errorNo);
        return logs;
    }

    [Fact]
    public void MonitorsRealTimeEvents()
    {
        terminal.Clock = new DateTime(2026, 3, 7, 8, 30, 5);
        // IsMonitoring turns true once STD_StartMonitor returns 0.
        Assert.Equal(0, Connected().STD_StartMonitor());
        Assert.True(server.IsMonitoring);
        terminal.Verify("1", 0, 1);

        ObjRTLogInfo log = Assert.Single(Poll());
        // DevID and IP come from the ObjDevice, Date from the Terminal's Clock, and Pin, verify
        // type and event type from the verification.
        Assert.Equal(new object[] { "1", "18", "1", EventType.VERIFY_BY_PASSWORD, terminal.Clock, 7, "127.0.0.1" },
            new object[] { log.Pin, log.InOutStatus, log.VerifyType, log.EType, log.Date, log.DevID, log.IP });

        terminal.FailVerify();
        // A failed verification and a card swipe arrive in one poll, in order; the swipe carries
        // its card number and VerifyType "4".
        terminal.SwipeCard(12345);
        List<ObjRTLogInfo> logs = Poll();
        Assert.Equal(new[] { EventType.MC_COMPARE_FAILED, EventType.MCU_WAKEUP_BY_CARD }, new[] { logs[0].EType, logs[1].EType });
        Assert.Equal(new[] { "12345", "4" }, new[] { logs[1].CardNo, logs[1].VerifyType });

        // Setting the door state directly shows up as a TamperingWarning, with DoorStatus holding
        // DoorState.Open as a number in text.
        terminal.DoorState = (int)DOOR_STATE.MDOOR_NC;
        log = Assert.Single(Poll());
        Assert.Equal(EventType.TamperingWarning, log.EType);
        Assert.Equal(((int)DoorState.Open).ToString(), log.DoorStatus);

        // After stopping and reconnecting, a verification is not reported as a verify event; the
        // one log polled is a TamperingWarning.
        Assert.Equal(0, server.STD_StopMonitor());
        Assert.False(server.IsMonitoring);
        server.Connect();
        terminal.Verify("1", 0, 1);
        Assert.Equal(EventType.TamperingWarning, Assert.Single(Poll()).EType);
    }

    [Theory]
    [InlineData(0, 0, "1")]
    [InlineData(1, 0, "4")]
    [InlineData(2, 0, "3")]
    [InlineData(9, 0, "5")]
    [InlineData(9, 1, "9")]
    public void ReportsTheVerifyMethod(int method, int userExtFmt, string verifyType)
    {
        // UserExtFmt 1 changes the reported verify type for method 9 from "5" to "9"; methods 0, 1
        // and 2 map to "1", "4" and "3".
        device.UserExtFmt = userExtFmt;
        Connected().STD_StartMonitor();
        terminal.Verify("1", method, 0);
        Assert.Equal(verifyType, Assert.Single(Poll()).VerifyType);
    }

    [Fact]
    public void ReportsARefusedVerificationAsInvalidTimezone()
    {
        Connected().STD_StartMonitor();
        // The last argument marks the verification as refused; it reports INVALID_TIMEZONE, and
        // events keep their order.
        terminal.Verify("2", 0, 0, 0, true);
        terminal.Verify("1", 0, 0);
        List<ObjRTLogInfo> logs = Poll();
        Assert.Equal(new object[] { "2", EventType.INVALID_TIMEZONE, "1", EventType.VERIFY_BY_PASSWORD },
            new object[] { logs[0].Pin, logs[0].EType, logs[1].Pin, logs[1].EType });
    }

    [Theory]
    [InlineData(1, DoorState.Open, EventType.DOOR_OPEN_CARD_OR_FIRST_CARD)]
    [InlineData(4, DoorState.Open, EventType.DOOR_OPEN)]
    [InlineData(5, DoorState.Closed, EventType.DOOR_CLOSE)]
    [InlineData(53, DoorState.Open, EventType.INTO_NORMAL_OPEN_STATUS)]
    [InlineData(9, null, EventType.TamperingWarning)]
    public void ReportsDoorEvents(int code, DoorState? state, EventType type)
    {
        Connected().STD_StartMonitor();
        // DoorStatus holds the DoorState's integer as text, or is empty for events such as code 9
        // that carry no state.
        terminal.Door(code, 0);
        ObjRTLogInfo log = Assert.Single(Poll());
        Assert.Equal(type, log.EType);
        Assert.Equal(state == null ? "" : ((int)state).ToString(), log.DoorStatus);
    }

    [Theory]
    [InlineData(34, EventType.ALARM_BY_CARD_OR_FINGERPRINT)]
    [InlineData(55, EventType.OPEN_SSN)]
    [InlineData(58, EventType.UNREGISTER_CARD)]
    [InlineData(1, EventType.ALARM_BY_ILLEGALLY_OPENING_DOOR)]
    public void ReportsAlarms(int alarmType, EventType type)
    {
        Connected().STD_StartMonitor();
        // The second argument comes back as Pin "3", and WarningStatus is "1" for every alarm type
        // here.
        terminal.Alarm(alarmType, 3, 0);
        ObjRTLogInfo log = Assert.Single(Poll());
        Assert.Equal(new object[] { type, "3", "1" }, new object[] { log.EType, log.Pin, log.WarningStatus });
    }

    [Fact]
    public void KeepsTheNewest31Of51BufferedEvents()
    {
        Connected().STD_StartMonitor();
        // Of swipes 0 to 50 only the newest 31 remain, so the oldest 20 are dropped and the first
        // kept card is "20".
        for (int i = 0; i < 51; i++)
            terminal.SwipeCard(i);
        List<ObjRTLogInfo> logs = Poll();
        Assert.Equal(31, logs.Count);
        Assert.Equal("20", logs[0].CardNo);
    }

    [Fact]
    public void PollOnALostConnectionDisconnects()
    {
        Connected().STD_StartMonitor();
        // With the Terminal off, the poll returns no logs and a negative errorNo; the server
        // disconnects and does not reconnect when power returns.
        terminal.PoweredOn = false;
        int errorNo = 0;
        Assert.Empty(server.GetRTLogs(ref errorNo));
        Assert.True(errorNo < 0);
        terminal.PoweredOn = true;
        Assert.False(server.IsConnected);
    }

    [Fact]
    public void EnrollsAFingerprintAndIdentifies()
    {
        List<string> seen = new List<string>();
        // FingerFeature reports the quality score and OnEnrollFinger the pin, finger, result and
        // template length, here 3 bytes; neither fires until STD_RaiseEvent, and they fire in that
        // order.
        Connected().FingerFeature += score => seen.Add("feature " + score);
        server.OnEnrollFinger += (pin, finger, result, length) => seen.Add("enrolled " + pin + " " + finger + " " + length);
        Template template;

        Assert.Equal(0, server.STD_StartEnroll("1", 2));
        terminal.PlaceFinger(80, new byte[] { 5, 6, 7 });
        Assert.Equal(0, server.STD_RaiseEvent());
        Assert.Equal(new[] { "feature 80", "enrolled 1 2 3" }, seen);
        Assert.Equal(0, server.STD_GetUserFpTemplate(1, 2, out template));
        Assert.Equal(new byte[] { 5, 6, 7 }, template.TempPlate);

        server.STD_StartEnroll("1", 3);
        // After cancelling, a placed finger is not stored, so reading finger 3 fails.
        Assert.Equal(0, server.STD_CancelOperation());
        terminal.PlaceFinger(80, new byte[] { 1 });
        Assert.True(server.STD_GetUserFpTemplate(1, 3, out template) < 0);

        // Starting identification only switches the Terminal's mode.
        Assert.Equal(0, server.STD_StartIdentify());
        Assert.Equal("Identify", terminal.Mode);
    }
}
