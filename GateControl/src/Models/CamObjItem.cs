/*
 * Describes one camera by gate name, camera name, URL and package name. Its ModifiedCommand is
 * built on first access and kept out of JSON. Running it publishes a ModifiedVidPlayerMessage that
 * carries this item through the messenger resolved from the IoC container.
 */
using GateControl.Messages;
using GateControl.Models.Bases;
using GateControl.Services;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;

namespace GateControl.Models
{
    public class CamObjItem : BaseModel
    {
        private MvxCommand _modifiedCommand;

        public string GateControlName { get; set; }
        public string CameraName { get; set; }
        public string CameraUrl { get; set; }
        public string PackageName { get; set; }

        [JsonIgnore]
        public MvxCommand ModifiedCommand =>
            _modifiedCommand ?? (_modifiedCommand = new MvxCommand(ModifiedExecute));

        private void ModifiedExecute()
        {
            var messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();
            messenger.Publish(new ModifiedVidPlayerMessage(this));
        }
    }
}
