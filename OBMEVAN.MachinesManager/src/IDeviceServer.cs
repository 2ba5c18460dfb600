/*
 * Declares what the program asks of one access-control terminal. InitDevice binds an ObjDevice,
 * Connect opens the link, and the remaining operations then control doors, read and write
 * parameters, table data and files, and read real-time logs. Most operations return an int status.
 * The buffer methods take a byte by ref together with a size that the caller supplies. Real-time
 * entries come either from GetRTLog as raw bytes or from GetRTLogs as ObjRTLogInfo objects, and
 * DeviceRTEventHandler hands one entry to a listener.
 */
using System.Collections.Generic;
using OBMEVAN.Data.Model.PullSDK;

namespace OBMEVAN.Data.IDAL.PullSDK
{
    /// <summary>
    /// Receives one parsed real-time log entry.
    /// </summary>
    public delegate void DeviceRTEventHandler(ObjRTLogInfo RTLog);

    /// <summary>
    /// The program's interface to one access-control terminal.
    /// </summary>
    public interface IDeviceServer
    {
        bool InitDevice(ObjDevice dev);
        ObjDevice DevInfo { get; }
        bool IsConnected { get; }
        bool IsMonitoring { get; }
        /// <summary>
        /// A caller that omits the timeout gets 3000.
        /// </summary>
        int Connect(int timeout = 3000);
        int Disconnect();
        int RebootDevice();
        int CancelAlarm();
        int OpenDoor(DoorType doorType, int time);
        int OpenDoor(DoorType doorType);
        int SetDeviceParam(string itemValues);
        int GetDeviceParam(ref byte buffer, int bufferSize, string itemValues);
        int ControlDevice(int operationID, int param1, int param2, int param3, int param4, string options);
        int CloseDoor(DoorType doorType);
        int NormalOpenDoor(DoorType doorType, bool state);
        int SetDeviceData(string tableName, string data, string options);
        int GetDeviceData(ref byte buffer, int bufferSize, string tableName, string fileName, string filter, string options);
        int GetDeviceDataCount(string tableName, string filter, string options);
        int DeleteDeviceData(string tableName, string filter, string options);
        int GetRTLog(ref byte buffer, int bufferSize);
        /// <summary>
        /// errorNo is passed by ref, so the method can report an error code alongside the list.
        /// </summary>
        List<ObjRTLogInfo> GetRTLogs(ref int errorNo);
        int SearchDevice(string commType, string address, ref byte buffer);
        List<ObjMachine> SearchDeviceEx(string commType, string address);
        int ModifyIPAddress(string commType, string address, string buffer);
        int SetDeviceFileData(string fileName, ref byte buffer, int bufferSize, string options);
        int GetDeviceFileData(ref byte buffer, ref int bufferSize, string fileName, string options);
        int CloseAuxiliary(int auxiliaryID);
    }
}
