using System;
using System.Collections.Generic;
using System.Data;
using OBMEVAN.Data.Model;
using OBMEVAN.Data.Model.PullSDK;
using OBMEVAN.Data.SqlDbDAL;
using OBMEVAN.MachinesManager;
using TerminalStandIn;

// A caller of the two parts. The terminal is the stand-in of stubs/, plugged in at 127.0.0.1;
// the lines on "terminal" play a person at it.
Terminal terminal = Terminal.Plug("127.0.0.1");
STDDevServer server = new STDDevServer();
server.InitDevice(new ObjDevice { ID = 1, IP = "127.0.0.1", Platform = "ZEM560" });
Console.WriteLine("Connect: " + server.Connect());

List<UserInfo> users = new List<UserInfo>
{
    new UserInfo { UserId = 1, BadgeNumber = "1", Name = "Ann", CardNo = "5001" },
    new UserInfo { UserId = 2, BadgeNumber = "2", Name = "Bob" }
};
Console.WriteLine("Upload users: " + server.STD_SetUserInfo(users, new Dictionary<int, int>()));
// The out argument replaces the list, so the loop prints what the read returns, not the two users
// built above.
server.STD_GetAllUserInfo(out users);
foreach (UserInfo user in users)
    Console.WriteLine("  user " + user.BadgeNumber + " " + user.Name + " card " + user.CardNo);

Machines machine = new Machines();
server.STD_GetDeviceParam(machine);
Console.WriteLine("Parameters: platform " + machine.platform + ", sn " + machine.sn + ", firmware " + machine.FirmwareVersion
    + ", users " + machine.usercount + " of " + machine.max_user_count + ", IP " + machine.IP);

Console.WriteLine("Open door: " + server.OpenDoor(DoorType.Door1, 5) + ", unlocked for " + terminal.UnlockSeconds);

server.STD_StartMonitor();
terminal.Verify("1", 1, 0);
int errorNo = 0;
foreach (ObjRTLogInfo log in server.GetRTLogs(ref errorNo))
    Console.WriteLine("Monitored: " + log.EType + " pin " + log.Pin + " verify " + log.VerifyType + " at " + log.Date);
server.STD_StopMonitor();

foreach (DataRow row in new LevelDataClassDal().GetList().Tables[0].Rows)
    Console.WriteLine("Level assignment " + row["id"] + ": " + row["Name"] + " (" + row["Badgenumber"] + ") " + row["level_name"] + " / " + row["timeseg_name"]);
