namespace OBMEVAN.Data.Model
{
    public class AccDoor
    {
        public int door_sensor_status;
        public int sensor_delay;
        public int readerIOState;
        public int lock_delay;
        public int card_intervaltime;
        public int DoorSensorTimeout;
        public int ERRTimes;
        public int SRBOn;
        /// <summary>
        /// The time segment during which the door may be opened.
        /// </summary>
        public int lock_active_id;
        public int opendoor_type;
    }
}
