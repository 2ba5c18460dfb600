namespace OBMEVAN.Data.Model.PullSDK
{
    /// <summary>
    /// A fingerprint as the terminal holds it; Template is its data in Base64.
    /// </summary>
    public class ObjTemplateV10
    {
        public string Pin;
        public FingerType FingerID;
        public ValidType Valid;
        public string Template;
    }
}
