namespace OBMEVAN.Data.Model.PullSDK
{
    /// <summary>
    /// A face as the terminal holds it; Face is its data in Base64.
    /// </summary>
    public class ObjFaceTemp
    {
        public string Pin;
        public int FaceID;
        public int Size;
        public int Valid;
        public int Reserved;
        public int ActiveTime;
        public int VfCount;
        public string Face;
    }
}
