namespace GateControl.InitParams
{
    /// <summary>
    /// The parameter every screen is opened with. Objects travel as JSON text (User, GcItem, Timer,
    /// Scheme, GlobalRule, CamObj, NewButtonJson, gcSchemeListJson).
    /// </summary>
    public class InitParameters
    {
        public string GcItem { get; set; }
        public string User { get; set; }
        public string Username { get; set; }
        public string Url { get; set; }
        public string Pwd { get; set; }
        public string PackageName { get; set; }
        public string NewButtonJson { get; set; }
        public string InvitationText { get; set; }
        public string Timer { get; set; }
        public string Scheme { get; set; }
        public string GlobalRule { get; set; }
        public string HwName { get; set; }
        public string AppId { get; set; }
        public string ImgPath { get; set; }
        public string CamObj { get; set; }
        public string gcSchemeListJson { get; set; }
        public bool IsTest { get; set; }
        public bool IsNewUser { get; set; }
    }
}
