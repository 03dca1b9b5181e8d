/*
 * Exposes the switches of a CxHDAudio voice-effects object as bindable boolean properties for the
 * VoIP page. Getters read the driver object on every access and nothing is cached here, so
 * bindings see the driver's current state. Setters write through to the driver and then raise
 * PropertyChanged through ViewModelBase. The recording, VoIP, recognition and chat-mode setters
 * call NotifyAll, because one write can change what several other properties read.
 */
using System.Windows;
using CxHDAudioAPILib;

namespace SmartAudio.General.Client.VoipPage
{
    public class VoiceEffectsVM : ViewModelBase
    {
        /// <summary>
        /// The only state in the class: every property reads or writes this object, so the view
        /// model holds no values of its own.
        /// </summary>
        private CxHDAudioAPILib.CxHDAudioVoiceEffects _api;
        /// <summary>
        /// The object is stored as given, and every getter dereferences it, so a null argument
        /// throws on the first binding read.
        /// </summary>
        public VoiceEffectsVM(CxHDAudioAPILib.CxHDAudioVoiceEffects effects)
        {
            _api = effects;
        }

        #region IsSupport...

        /// <summary>
        /// Reports the driver's BeamFormingEnabled flag. Assigning stores nothing and only raises a
        /// change notification, so bindings query the flag again.
        /// </summary>
        public bool IsSupportBeamForming
        {
            get
            {
                return _api.BeamFormingEnabled;
            }
            set
            {
                OnPropertyChanged("IsSupportBeamForming");
            }
        }

        public bool VoiceRecognition
        {
            get
            {
                return _api.VoiceRecognition;
            }
            set
            {
                _api.VoiceRecognition = value;
                // Notifies every listed property, not just this one, so all bound flags are
                // re-read from the driver after the write.
                NotifyAll();
            }
        }

        public bool FM_KeyboardNoiseSuppression
        {
            get
            {
                return _api.FM_KeyboardNoiseSuppression;
            }
            set
            {
                _api.FM_KeyboardNoiseSuppression = value;
                OnPropertyChanged("FM_KeyboardNoiseSuppression");
            }
        }

        public bool FM_FarFieldPickUp
        {
            get
            {
                return _api.FM_FarFieldPickUp;
            }
            set
            {
                _api.FM_FarFieldPickUp = value;
                OnPropertyChanged("FM_FarFieldPickUp");
            }
        }

        public bool MicrophoneNoiseReduction
        {
            get
            {
                return _api.MicrophoneNoiseReduction;
            }
            set
            {
                _api.MicrophoneNoiseReduction = value;
                OnPropertyChanged("MicrophoneNoiseReduction");
            }
        }

        public bool SpeakerNoiseReduction
        {
            get
            {
                return _api.SpeakerNoiseReduction;
            }
            set
            {
                _api.SpeakerNoiseReduction = value;
                OnPropertyChanged("SpeakerNoiseReduction");
            }
        }

        public bool AcousticEchoCanceller
        {
            get
            {
                return _api.AcousticEchoCanceller;
            }
            set
            {
                _api.AcousticEchoCanceller = value;
                OnPropertyChanged("AcousticEchoCanceller");
            }
        }

        public bool BeamForming
        {
            get
            {
                return _api.BeamForming;
            }
            set
            {
                _api.BeamForming = value;
                OnPropertyChanged("BeamForming");
            }
        }

        /// <summary>
        /// Maps to the driver's VoiceRecording flag and, like the other mode switches, refreshes
        /// all listed bindings after writing.
        /// </summary>
        public bool IsVoiceRecording
        {
            get
            {
                return _api.VoiceRecording;
            }
            set
            {
                _api.VoiceRecording = value;
                NotifyAll();
            }
        }

        public bool IsVoip
        {
            get
            {
                return _api.VoiceOverIP;
            }
            set
            {
                _api.VoiceOverIP = value;
                NotifyAll();
            }
        }


        public bool IsVoiceRecognition
        {
            get
            {
                return _api.VoiceRecognition;
            }
            set
            {
                _api.VoiceRecognition = value;
                NotifyAll();
            }
        }

        /// <summary>
        /// Shares VoiceOverIPMode with IsConferenceRoom: true selects PrivateChatRoom and false
        /// falls back to Normal. For example, if the mode is ConferenceRoom, setting this to false
        /// writes Normal, so IsConferenceRoom also turns false.
        /// </summary>
        public bool IsPrivateChat
        {
            get
            {
                return _api.VoiceOverIPMode == CxVOIPMode.CxVOIPMode_PrivateChatRoom;
            }
            set
            {
                _api.VoiceOverIPMode = (value ? CxVOIPMode.CxVOIPMode_PrivateChatRoom : CxVOIPMode.CxVOIPMode_Normal);
                // NotifyAll is required here because this write also changes what IsConferenceRoom
                // reads, and a single notification would leave that binding stale.
                NotifyAll();
            }
        }

        public bool IsConferenceRoom
        {
            get
            {
                return _api.VoiceOverIPMode == CxVOIPMode.CxVOIPMode_ConferenceRoom;
            }
            set
            {
                // Setting true replaces any private-chat mode, because both properties are views
                // of the same single mode value.
                _api.VoiceOverIPMode = (value ? CxVOIPMode.CxVOIPMode_ConferenceRoom : CxVOIPMode.CxVOIPMode_Normal);
                NotifyAll();
            }
        }


        /// <summary>
        /// Reports the driver's ForteMediaSettings flag. As with IsSupportBeamForming, assigning
        /// only prompts bindings to read the flag again.
        /// </summary>
        public bool IsSupportForteMedia
        {
            get
            {
            	return _api.ForteMediaSettings;
            }
            set
            {
                OnPropertyChanged("IsSupportForteMedia");
            }
        }
        #endregion
        /// <summary>
        /// Raises PropertyChanged for each name below in turn. The names must match the property
        /// names exactly, or the bound controls will not refresh.
        /// </summary>
        public void NotifyAll()
        {
            OnPropertyChanged("VoiceRecognition");
            OnPropertyChanged("FM_KeyboardNoiseSuppression");
            OnPropertyChanged("FM_FarFieldPickUp");
            OnPropertyChanged("MicrophoneNoiseReduction");
            OnPropertyChanged("SpeakerNoiseReduction");
            OnPropertyChanged("AcousticEchoCanceller");
            OnPropertyChanged("IsVoiceRecording");
            OnPropertyChanged("IsVoip");

            OnPropertyChanged("IsPrivateChat");
            OnPropertyChanged("IsConferenceRoom");
        }
    }
}
