/*
 * Holds one door's settings. The constructor fixes which door the object describes, and every
 * other field starts at 0 until it is set.
 */
namespace OBMEVAN.Data.Model.PullSDK
{
    public class ObjDoorInfo
    {
        public DoorType Door;
        public int DoorSensorType;
        public int DoorDetectortime;
        public int DoorReaderIOState;
        public int DoorDrivertime;
        public int DoorIntertime;
        public int DoorSensorTimeout;
        public int ERRTimes;
        public int SRBOn;

        public ObjDoorInfo(DoorType door)
        {
            Door = door;
        }
    }
}
