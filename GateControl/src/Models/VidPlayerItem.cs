using GateControl.Models.Bases;

namespace GateControl.Models
{
    /// <summary>
    /// Describes one camera stream linked to a gate.
    /// </summary>
    public class VidPlayerItem : BaseModel
    {
        /// <summary>
        /// Grindens namn
        /// </summary>
        /// <value>The gc H namn.</value>
        public string GateControlName { get; set; }    
        /// <summary>
        /// VidCam streamingadress
        /// </summary>
        /// <value>The cam URL.</value>
        public string CamUrl { get; set; }    
        /// <summary>
        /// VidCam namn
        /// </summary>
        /// <value>The name of the player.</value>
        public string PlayerName { get; set; }    
        /// <summary>
        /// VidCam information
        /// </summary>
        /// <value>The information.</value>
        public string Information { get; set; }   
        /// <summary>
        /// För Android, det paket som ska startas.
        /// </summary>
        /// <value>The name of the package.</value>
        public string PackageName { get; set; }
    }
}
