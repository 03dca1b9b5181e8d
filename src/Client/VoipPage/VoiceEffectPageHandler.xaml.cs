/*
 * Code-behind for the voice effect page. Connect binds the page to a VoiceEffectPageClient. It
 * builds a VoiceEffectsVM from the client manager's voice-effects object, makes that the page's
 * DataContext, and registers the page's RestoreDefaults method on the client so that a restore
 * request from the client reaches the page. Three dependency properties expose beam forming state,
 * the voice-effects object and voice recording state to the markup.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using SmartAudio.Core.Audio.Controls;
using SmartAudio.Core.Client;
using SmartAudio.Core.WinSDKHelpers;
using SmartAudio.Core;
using CxHDAudioAPILib;
using System.Windows.Controls;

using Microsoft.Win32;

namespace SmartAudio.General.Client.VoipPage
{
    /// <summary>
    /// Interaction logic for VoiceEffectPageHandler.xaml
    /// </summary>
    public partial class VoiceEffectPageHandler : TabHandler
    {
        #region Members
        VoiceEffectPageClient _pageClient = null;
        #endregion

        #region Members

        VoiceEffectsVM _vmVoiceEffects;

        /// <summary>
        /// Defaults to false. VoiceEffectsProperty below is registered without metadata, so its
        /// default is null.
        /// </summary>
        public static readonly DependencyProperty IsBeamFormingEnabledProperty = DependencyProperty.Register("IsBeamFormingEnabled", typeof(bool), typeof(VoiceEffectPageHandler), new PropertyMetadata(false));
        public bool IsBeamFormingEnabled
        {
            get { return (bool)GetValue(IsBeamFormingEnabledProperty); }
            set { SetValue(IsBeamFormingEnabledProperty, value); }
        }
        public static readonly DependencyProperty VoiceEffectsProperty = DependencyProperty.Register("VoiceEffects", typeof(CxHDAudioVoiceEffects), typeof(VoiceEffectPageHandler));
        public static readonly DependencyProperty IsVoiceRecordingProperty = DependencyProperty.Register("IsVoiceRecording", typeof(bool), typeof(VoiceEffectPageHandler), new PropertyMetadata(false));
        public CxHDAudioVoiceEffects VoiceEffects
        {
            get { return (CxHDAudioVoiceEffects)GetValue(VoiceEffectsProperty); }
            set { SetValue(VoiceEffectsProperty, value); }
        }

        public bool IsVoiceRecording
        {
            get { return (bool)GetValue(IsVoiceRecordingProperty); }
            set { SetValue(IsVoiceRecordingProperty, value); }
        }

        #endregion

        #region Ctor
        public VoiceEffectPageHandler() : base("Voice Effect Page")
        {
            try
            {
                // If loading the markup throws, the exception is logged and DisplayName is not
                // set, but the object is still constructed.
                this.InitializeComponent();
                this.DisplayName = "Voice Effect Page";
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.VoipPage.VoiceEffectPageHandler.VoiceEffectPageHandler()",
                                                                        Severity.ERROR, ex);
            }
        }
        #endregion      

        #region Public
        public override bool Connect(object objectToConnect)
        {
            try
            {
                _pageClient = objectToConnect as VoiceEffectPageClient;
                // Only a null object or one of the wrong type yields false. Any exception thrown
                // later in this block is logged, and Connect still returns true.
                if (_pageClient == null)
                {
                    return false;
                }

                // The view model wraps the voice-effects object from ClientManager.Instance, not
                // anything taken from the connected client.
                _vmVoiceEffects = new VoiceEffectsVM(ClientManager.Instance.AudioFactory.VoiceEffects);
                this.DataContext = _vmVoiceEffects;

                // This registration is what lets VoiceEffectPageClient.OnRestoreToDefaults return
                // true; without it the client only logs a warning.
                _pageClient.RestoreDefaults = RestoreDefaults;
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.General.Client.VoipPage.VoiceEffectPageHandler.OnInitializeHandler()", 
                    SmartAudio.Core.Severity.ERROR,
                    "Failed to initialize handler", ex);
            }
            return true;
        }

        public void RestoreDefaults()
        {
            // no need to notify VM cause input only
        }

        /// <summary>
        /// Nothing on this page sets IsVoiceRecording back to false.
        /// </summary>
        private void _privateChat_Checked(object sender, RoutedEventArgs e)
        {
            // Checked means the box is now on, so the value is set, not inverted.
            IsVoiceRecording = true;
        }
        #endregion
    }

}
