/*
 * Holds one stored face template for a numeric PIN, with the face as raw bytes rather than the
 * Base64 text that ObjFaceTemp carries.
 */
namespace OBMEVAN.Data.Model
{
    public class FaceTemp
    {
        public long Pin;
        public int FaceId;
        public int Size;
        public int Valid;
        public int Reserve;
        public int ActiveTime;
        public int VFCOUNT;
        public byte[] Template;
        public byte FaceType;
    }
}
