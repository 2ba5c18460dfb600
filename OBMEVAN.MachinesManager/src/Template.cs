namespace OBMEVAN.Data.Model
{
    /// <summary>
    /// A stored fingerprint. TEMPLATE3 and TEMPLATE4 hold the data of the two fingerprint versions.
    /// </summary>
    public class Template
    {
        public string Pin;
        public int FINGERID;
        public short Flag;
        public short Valid;
        public byte[] TempPlate;
        public byte[] TEMPLATE3;
        public byte[] TEMPLATE4;
    }
}
