/*
 * View model for one endpoint entry, holding its device type, selection and name. Each setter
 * raises a change notification with the property's name, even when the value is unchanged.
 */
using SmartAudio.Core;
using SmartAudio.Core.Audio.Endpoints;
using SmartAudio.Core.Audio;

namespace SmartAudio.General.Client.MixerPage
{
    public class EndpointVM : ViewModelBase
    {
        public int DeviceType
        {
            get { return _DeviceType; }
            set
            {
                _DeviceType = value;
                OnPropertyChanged("DeviceType");
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public string EndPointName
        {
            get { return _EndPointName; }
            set
            {
                _EndPointName = value;
                OnPropertyChanged("EndPointName");
            }
        }
        private string _EndPointName = "";
        private int _DeviceType;
        private bool _IsSelected;
    }
}
