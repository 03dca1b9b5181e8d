using CxHDAudioAPILib;
using Microsoft.Win32;
using SmartAudio.Core;
using SmartAudio.Core.Audio.Controls;
using SmartAudio.Core.Utilities;
using SmartAudio.Core.WinSDKHelpers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SmartAudio.General.Client.VoipPage
{
  /// <summary>
  /// Interaction logic for VoipPageHandler.xaml
  /// </summary>
  public partial class VoipPageHandler : TabHandler
  {
    private VoipPageClient _VoipPage;
    private const uint SSP_MODEINDEX_DISABLE = 0;
    private const uint SSP_MODEINDEX_ONLY_MY_VOICE = 1;
    private const uint SSP_MODEINDEX_NORMAL = 2;
    private const uint SSP_MODEINDEX_MULTI = 4;
    private const uint SSP_MODEINDEX_VR = 8;
    private const uint SSP_MODEINDEX_ENABLE = 16;

    private RegistryMonitor<int> _monitorSACmd;
    private RegistryMonitor<int> _regMonitorSsp;
    private RegistryMonitor<int> _regMultiMode;

    private bool _isSspZeroModeSupported;

    /// <summary>
    /// Gets or sets the SSP mode from the settings.
    /// </summary>
    private int SettingsSspMode
    {
      get
      {
        return ClientManager.Instance.Settings.SspMode;
      }
      set
      {
        ClientManager.Instance.Settings.SspMode = value;
      }
    }

    /// <summary>
    /// Gets the CurrentMultiMode.
    /// </summary>
    private Evritra_MultiMode CurrentMultiMode
    {
      get
      {
        // Check if the current mode is already tablet mode.
        int multiMode = 0;

        // Read the registry to see what mode that we are currently in.
        RegistryUtils.ReadInt32(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Services\IBMPMSVC\Transform\CurrentStatus", "MM", ref multiMode);

        return (Evritra_MultiMode)multiMode;
      }
    }

    public VoipPageHandler() : base("Voip Page")
    {
      try
      {
        this.InitializeComponent();

        this.DisplayName = "Voip Page";

        // Monitor the SACmd registry.
        if (ClientManager.Instance.Configuration.MonitorSACmdNotifyRegistry)
        {
          _monitorSACmd = new RegistryMonitor<int>(RegistryHive.LocalMachine, GlobalDefinitions.CallarioRegistryKey + @"\SAII\CommandLineApp", "NotifyChanges", 0);
          _monitorSACmd.RegistryKeyChangedEvent += OnSACmdRegistryKeyChanged;
          _monitorSACmd.Start();
        }

        // Monitor the SSP value from the AppSync if we have Flow application running.
        if (SharedUiUtilities.IsFlowInstalled)
        {
          _regMonitorSsp = new RegistryMonitor<int>(RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, "SspStatus", 0);
          _regMonitorSsp.RegistryKeyChangedEvent += OnFlowSyncRegistryKeyChanged;
          _regMonitorSsp.Start();
        }

        // Add the _regMultiMode when the MM reg value is valid so that
        // whenever user changes the 'Multi Mode' through hotkeys, we can disable
        // 'Adapative Noise Suppression' to align with UI.
        int multiMode = 0;
        // The MM monitor is created only when the value can be read now, so posture changes are
        // followed only on machines that already have it.
        if (RegistryUtils.ReadInt32(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Services\IBMPMSVC\Transform\CurrentStatus", "MM", ref multiMode))
        {
          _regMultiMode = new RegistryMonitor<int>(RegistryHive.LocalMachine, @"SYSTEM\CurrentControlSet\Services\IBMPMSVC\Transform\CurrentStatus", "MM", 0);
          _regMultiMode.RegistryKeyChangedEvent += _regMultiMode_RegistryKeyChangedEvent;
          _regMultiMode.Start();
        }

        // Each of the low four capability bits shows one radio; for example, capabilities 0x5 keep
        // only radio1 and radio3.
        if ((ClientManager.Instance.Configuration.AudioSmartCapabilities & 1) == 0) _radio1.Visibility = System.Windows.Visibility.Collapsed;
        if ((ClientManager.Instance.Configuration.AudioSmartCapabilities & 2) == 0) _radio2.Visibility = System.Windows.Visibility.Collapsed;
        if ((ClientManager.Instance.Configuration.AudioSmartCapabilities & 4) == 0) _radio3.Visibility = System.Windows.Visibility.Collapsed;
        if ((ClientManager.Instance.Configuration.AudioSmartCapabilities & 8) == 0) _radio4.Visibility = System.Windows.Visibility.Collapsed;

        // If we find that no any radio button should be displayed, that means we should display SSP as 4 modes.
        // So that, we should move the 'Activiaze Adaptive Noise Suppression' checkbox to align with the 'High(Reliability)' text
        if (_radio4.Visibility == Visibility.Collapsed &&
          _radio3.Visibility == Visibility.Collapsed &&
          _radio2.Visibility == Visibility.Collapsed &&
          _radio1.Visibility == Visibility.Collapsed)
        {
          _cbEnableSSP.VerticalAlignment = System.Windows.VerticalAlignment.Center;
          _cbEnableSSP.Margin = new Thickness(80, 0, 0, 0);
          _isSspZeroModeSupported = true;
        }
      }
      catch (Exception ex)
      {
        SmartAudioLog.Log("SmartAudio.General.Client.VoipPage.VoipPageHandler.VoipPageHandler()", Severity.Error, ex);
      }
    }

    // Called when the the MM reg is touched by Evritra.
    private void _regMultiMode_RegistryKeyChangedEvent(object sender, EventArgs e)
    {
      // Run on the UI thread.
      Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
      {
        UpdateSspInfo();
      }));
    }

    public override bool Connect(object objectToConnect)
    {
      try
      {
        this._VoipPage = objectToConnect as VoipPageClient;
        if (this._VoipPage == null)
        {
          return false;
        }

        this._VoipPage.RestoreDefaults = this.RestoreDefaults;

        // For HPP changes, we may need to call silient mode to silently record and generate the FVE.
        ClientManager.Instance.Mediator.Register(Mediator.Messages.MicEffectsSupportedChecked, new Action<object>((_) => { CheckEndPointStatus(); }));
        // The silent record is marked done only after the command was sent, so it is retried on a
        // later Connect.
        if (!ClientManager.Instance.Settings.SilentRecordDone && SmartAudio.General.Shared.UwpLauncher.Singleton.SentCommand(SmartAudio.General.Shared.UwpLauncher.UwpLauncherCmd.SilentRecord, null))
        {
          ClientManager.Instance.Settings.SilentRecordDone = true;
        }

        // Update SSP modes.
        this.UpdateSspInfo();
        _tbEndpointName.Text = this._VoipPage.MICAudioEndPoint?.FriendlyName;

        // Check that endpoints are active and can use the mic effects.
        CheckEndPointStatus();
      }
      catch (Exception ex)
      {
        SmartAudioLog.Log("SmartAudio.General.Client.VoipPage.VoipPageHandler.OnInitializeHandler()", Severity.Error, "Failed to initialize handler", ex);
      }

      // Returns true even if setup threw after the client was found; false only for a wrong object
      // type.
      return true;
    }

    /// <summary>
    /// Event handler for when the registry SSP is changed. This will come from the flow app.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnFlowSyncRegistryKeyChanged(object sender, EventArgs e)
    {
      int sspValue = (e as RegistryMonitor<int>.RegistryValueEventArgs).valueAfter;

      // This handler uses a blocking Invoke, so the monitor's thread waits until the UI has been
      // updated. The other handlers use BeginInvoke.
      Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
      {
        // Check to see if this is the SSP flow.
        if ((sender as RegistryMonitor<int>)._registryValueName == "SspStatus")
        {
          // Strip off the flag where flow tells main client to update.
          sspValue &= ~0x40000000;

          UpdateSspInfoByFlowSync((GlobalDefinitions.SspValues)sspValue);
        }
      }));
    }

    /// <summary>
    /// Event handler for when the registry is changed for SACmd.
    /// </summary>
    private void OnSACmdRegistryKeyChanged(object sender, EventArgs e)
    {
      Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
      {
        this.UpdateSspInfo();
      }));
    }

    /// <summary>
    /// Method that is called when we need to restore defaults.
    /// </summary>
    public void RestoreDefaults()
    {
    }

    /// <summary>
    /// Updates the SSP modes by flow sync event.
    /// </summary>
    private void UpdateSspInfoByFlowSync(GlobalDefinitions.SspValues value)
    {
      // Enable under enum 0 as disabled
      this._cbEnableSSP.IsChecked = value != GlobalDefinitions.SspValues.SSP_VALUE_DISABLED;

      // For engineering verification, we need to limit the reg setting from flow sync while "Activate Adaptive..." check box is enabled.
      // Skip if the SSP zero mode is supported.
      if (_isSspZeroModeSupported) return;

      // The mode is saved in the numbering that UpdateSspInfo reads back on the path in use, as the
      // radio click handlers save it: the SSP status with a mic endpoint, the mode index without.
      bool onEndpoint = this._VoipPage?.MICAudioEndPoint != null;

      // Update radio buttons when not using an endpoint and only clients.
      switch (value)
      {
        case GlobalDefinitions.SspValues.SSP_VALUE_VOICE:
          _radio2.IsChecked = true;
          SettingsSspMode = onEndpoint ? 5 : 2;
          break;
        case GlobalDefinitions.SspValues.SSP_VALUE_ENVIRONMENT:
          _radio3.IsChecked = true;
          SettingsSspMode = onEndpoint ? 3 : 4;
          break;
        case GlobalDefinitions.SspValues.SSP_VALUE_PERSONIZATION:
          _radio4.IsChecked = true;
          SettingsSspMode = onEndpoint ? 4 : 8;
          break;
        // A disabled value keeps the last radio and saved mode, so turning the checkbox on again
        // restores them.
        case GlobalDefinitions.SspValues.SSP_VALUE_DISABLED:
          break;
        case GlobalDefinitions.SspValues.SSP_VALUE_GENERAL:
        default:
          _radio1.IsChecked = true;
          SettingsSspMode = onEndpoint ? 2 : 1;
          break;
      }
    }

    /// <summary>
    /// Updates the SSP modes.
    /// </summary>
    private void UpdateSspInfo()
    {
      // A registry change that comes before Connect finds no page client; Connect updates the
      // modes itself.
      if (this._VoipPage == null) return;

      // If we are currently using Cyber.
      if (this._VoipPage.MICAudioEndPoint != null)
      {
        // Update the SSP Modes.
        CxAudioSmartSSPStatus status = ClientManager.Instance.AudioFactory.DeviceIOConfig.GetAudioSmartSSP(this._VoipPage.MICAudioEndPoint.DeviceID);

        // Enable under enum 0 as disabled
        this._cbEnableSSP.IsChecked = status != CxAudioSmartSSPStatus.SSP_VALUE_DISABLED;

        // An environment where we don't support effects through endpoint.
        if (_isSspZeroModeSupported) return;

        // Check if the current mode is already tablet mode.
        if (Evritra_MultiMode.TabletMode == CurrentMultiMode)
        {
          // We enforce the cancellation will only be activate when we are not in tablet mode.
          // So that, we need to adjust by replacing the cancellation effect by plc effects.
          if (CxAudioSmartSSPStatus.SSP_VALUE_GENERAL == status)
          {
            ClientManager.Instance.AudioFactory.DeviceIOConfig.SetAudioSmartSSPEx2(this._VoipPage.MICAudioEndPoint.DeviceID, false, CxAudioSmartSSPStatus.SSP_VALUE_ENVIRONMENT);
            status = CxAudioSmartSSPStatus.SSP_VALUE_ENVIRONMENT;
          }

          // Enforecement of UI change.
          _radio1.IsEnabled = false;
          _radio1.Opacity = 0.3;
        }
        else
        {
          _radio1.IsEnabled = true;
          _radio1.Opacity = 1.0;
        }

        // When nothing is selected yet, restore the mode from the settings.
        bool updateRadios = false;
        if (this._cbEnableSSP.IsChecked == true)
        {
          updateRadios = true;
        }
        else if (_radio1.IsChecked == false && _radio2.IsChecked == false && _radio3.IsChecked == false && _radio4.IsChecked == false)
        {
          status = (CxAudioSmartSSPStatus)SettingsSspMode;
          updateRadios = true;
        }

        // Switch on the result given.
        if (updateRadios)
        {
          switch (status)
          {
            case CxAudioSmartSSPStatus.SSP_VALUE_DISABLED:
              break;

            case CxAudioSmartSSPStatus.SSP_VALUE_GENERAL:
              this._radio1.IsChecked = true;
              break;

            case CxAudioSmartSSPStatus.SSP_VALUE_ENVIRONMENT:
              this._radio3.IsChecked = true;
              break;

            case CxAudioSmartSSPStatus.SSP_VALUE_PERSONIZATION:
              this._radio4.IsChecked = true;
              break;

            case CxAudioSmartSSPStatus.SSP_VALUE_VOICE:
            // Voice and any value not listed show radio2.
            default:
              this._radio2.IsChecked = true;
              break;
          }
        }
      }

      // If we are not currently using Cyber.
      else
      {
        // Check to see if it is enabled.
        uint sspIndex;
        ClientManager.Instance.AudioFactory.get_SspModeIndex(out sspIndex);

        // Enable under index 0 as disabled
        this._cbEnableSSP.IsChecked = sspIndex != 0;
        
        // Skip if the SSP zero mode is supported.
        if (_isSspZeroModeSupported) return;

        // When nothing is selected yet, restore the mode from the settings.
        bool updateRadios = false;
        if (this._cbEnableSSP.IsChecked == true)
        {
          updateRadios = true;
        }
        else if (_radio1.IsChecked == false && _radio2.IsChecked == false && _radio3.IsChecked == false && _radio4.IsChecked == false)
        {
          sspIndex = (uint)SettingsSspMode;
          updateRadios = true;
        }

        // Sanity check the status.
        if (updateRadios)
        {
          switch (sspIndex)
          {
            case SSP_MODEINDEX_DISABLE:
              break;
            case SSP_MODEINDEX_ONLY_MY_VOICE:
              _radio1.IsChecked = true;
              break;
            case SSP_MODEINDEX_MULTI:
              _radio3.IsChecked = true;
              break;
            case SSP_MODEINDEX_VR:
              _radio4.IsChecked = true;
              break;
            // Any index not listed here, including SSP_MODEINDEX_NORMAL and the enable flag 16,
            // shows radio2.
            default:
              _radio2.IsChecked = true;
              break;
          }
        }
      }
    }

    /// <summary>
    /// Event handler for when the first mode is chosen
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void _radio1_Clicked(object sender, System.Windows.RoutedEventArgs e)
    {
      SmartAudioLog.Log("VoipPageHandler", Severity.Info, "_radio1_Checked");

      // Clicking a mode while the checkbox is off changes neither the device nor the saved
      // setting.
      if (this._cbEnableSSP.IsChecked == true)
      {
        // If we are currently using Cyber.
        if (this._VoipPage.MICAudioEndPoint != null)
        {
          ClientManager.Instance.AudioFactory.DeviceIOConfig.SetAudioSmartSSPEx2(this._VoipPage.MICAudioEndPoint.DeviceID, false, CxAudioSmartSSPStatus.SSP_VALUE_GENERAL);
          // The two paths save different numbers for the same choice: 2 on the endpoint path and 1
          // as an index.
          SettingsSspMode = 2;
        }

        // If we are not currently using Cyber.
        else
        {
          // Mode indices are single bits: 1, 2, 4, 8.
          ClientManager.Instance.AudioFactory.SspModeIndex = SSP_MODEINDEX_ONLY_MY_VOICE;
          SettingsSspMode = 1;
        }

        // Update the registry mechanism.
        this.UpdateRegistryStatus(CxAudioSmartSSPStatus.SSP_VALUE_GENERAL);
      }
    }

    /// <summary>
    /// Event handler for when the second mode is chosen
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void _radio2_Clicked(object sender, System.Windows.RoutedEventArgs e)
    {
      SmartAudioLog.Log("VoipPageHandler", Severity.Info, "_radio2_Checked");

      if (this._cbEnableSSP.IsChecked == true)
      {
        // If we are currently using Cyber.
        if (this._VoipPage.MICAudioEndPoint != null)
        {
          ClientManager.Instance.AudioFactory.DeviceIOConfig.SetAudioSmartSSPEx2(this._VoipPage.MICAudioEndPoint.DeviceID, false, CxAudioSmartSSPStatus.SSP_VALUE_VOICE);
          SettingsSspMode = 5;
        }

        // If we are not currently using Cyber.
        else
        {
          ClientManager.Instance.AudioFactory.SspModeIndex = SSP_MODEINDEX_NORMAL;
          SettingsSspMode = 2;
        }

        // Update the registry mechanism.
        this.UpdateRegistryStatus(CxAudioSmartSSPStatus.SSP_VALUE_VOICE);
      }
    }

    /// <summary>
    /// Event handler for when the third mode is chosen
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void _radio3_Clicked(object sender, System.Windows.RoutedEventArgs e)
    {
      SmartAudioLog.Log("VoipPageHandler", Severity.Info, "_radio3_Checked");

      if (this._cbEnableSSP.IsChecked == true)
      {
        // If we are currently using Cyber.
        if (this._VoipPage.MICAudioEndPoint != null)
        {
          ClientManager.Instance.AudioFactory.DeviceIOConfig.SetAudioSmartSSPEx2(this._VoipPage.MICAudioEndPoint.DeviceID, false, CxAudioSmartSSPStatus.SSP_VALUE_ENVIRONMENT);
          SettingsSspMode = 3;
        }

        // If we are not currently using Cyber.
        else
        {
          ClientManager.Instance.AudioFactory.SspModeIndex = SSP_MODEINDEX_MULTI;
          SettingsSspMode = 4;
        }

        // Update the registry mechanism.
        this.UpdateRegistryStatus(CxAudioSmartSSPStatus.SSP_VALUE_ENVIRONMENT);
      }
    }

    /// <summary>
    /// Event handler for when the fourth mode is chosen
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void _radio4_Clicked(object sender, System.Windows.RoutedEventArgs e)
    {
      SmartAudioLog.Log("VoipPageHandler", Severity.Info, "_radio4_Checked");

      if (this._cbEnableSSP.IsChecked == true)
      {
        // If we are currently using Cyber.
        if (this._VoipPage.MICAudioEndPoint != null)
        {
          ClientManager.Instance.AudioFactory.DeviceIOConfig.SetAudioSmartSSPEx2(this._VoipPage.MICAudioEndPoint.DeviceID, false, CxAudioSmartSSPStatus.SSP_VALUE_PERSONIZATION);
          SettingsSspMode = 4;
        }
        else
        {
          ClientManager.Instance.AudioFactory.SspModeIndex = SSP_MODEINDEX_VR;
          SettingsSspMode = 8;
        }

        // Update the registry mechanism.
        this.UpdateRegistryStatus(CxAudioSmartSSPStatus.SSP_VALUE_PERSONIZATION);
      }
    }

    private void _cbEnableSSP_Clicked(object sender, RoutedEventArgs e)
    {
      CheckBox control = sender as CheckBox;
      if (control != null)
      {
        // If we are currently using Cyber.
        if (this._VoipPage.MICAudioEndPoint != null)
        {
          // On the endpoint path, checking the box sends ENABLED rather than a mode. UpdateSspInfo
          // then reads back the status to set the radios before flow is told the mode.
          var status = (control.IsChecked == true) ? CxAudioSmartSSPStatus.SSP_VALUE_ENABLED : CxAudioSmartSSPStatus.SSP_VALUE_DISABLED;
          ClientManager.Instance.AudioFactory.DeviceIOConfig.SetAudioSmartSSPEx2(this._VoipPage.MICAudioEndPoint.DeviceID, false, status);

          if (CxAudioSmartSSPStatus.SSP_VALUE_ENABLED == status)
          {
            UpdateSspInfo();
          }
        }

        // If we are not currently using Cyber.
        else
        {
          // On the index path, checking the box writes the enable flag 16 rather than a mode
          // index, and the radios are refreshed from what the factory reports.
          var sspValue = (control.IsChecked == true) ? SSP_MODEINDEX_ENABLE : SSP_MODEINDEX_DISABLE;
          ClientManager.Instance.AudioFactory.SspModeIndex = sspValue;

          if (SSP_MODEINDEX_ENABLE == sspValue)
          {
            UpdateSspInfo();
          }
        }

        //update registry (for flow sync status)
        if (control.IsChecked == false)
        {
          UpdateRegistryStatus(CxAudioSmartSSPStatus.SSP_VALUE_DISABLED);
        }
        else if (_radio1.IsChecked == true)
        {
          UpdateRegistryStatus(CxAudioSmartSSPStatus.SSP_VALUE_GENERAL);
        }
        else if (_radio2.IsChecked == true)
        {
          UpdateRegistryStatus(CxAudioSmartSSPStatus.SSP_VALUE_VOICE);
        }
        else if (_radio3.IsChecked == true)
        {
          UpdateRegistryStatus(CxAudioSmartSSPStatus.SSP_VALUE_ENVIRONMENT);
        }
        else if (_radio4.IsChecked == true)
        {
          UpdateRegistryStatus(CxAudioSmartSSPStatus.SSP_VALUE_PERSONIZATION);
        }
      }
    }

    /// <summary>
    /// Updates the registry status.
    /// </summary>
    /// <param name="status">The status.</param>
    private void UpdateRegistryStatus(CxAudioSmartSSPStatus status)
    {
      SmartAudioLog.Log("SmartAudio.General.Client.VoipPage.VoipPageHandler.UpdateRegistryStatus", Severity.Info, "Status=" + status.ToString());

      // The SspStatus value is written only when the flow monitor exists, so without the flow app
      // only the effects sync below runs.
      if (_regMonitorSsp != null)
      {
        // The value written for flow sync uses its own numbering (general 1, environment 2, voice
        // 3, personization 4, disabled 0), not the CxAudioSmartSSPStatus values. Any status not
        // listed in the switch is written as 0.
        int value = 0;
        switch (status)
        {
          case CxAudioSmartSSPStatus.SSP_VALUE_GENERAL:
            value = 1;
            break;
          case CxAudioSmartSSPStatus.SSP_VALUE_PERSONIZATION:
            value = 4;
            break;
          case CxAudioSmartSSPStatus.SSP_VALUE_ENVIRONMENT:
            value = 2;
            break;
          case CxAudioSmartSSPStatus.SSP_VALUE_VOICE:
            value = 3;
            break;
          case CxAudioSmartSSPStatus.SSP_VALUE_DISABLED:
            value = 0;
            break;
        }

        this._regMonitorSsp.Stop();

        // Writing SspStatus here would raise this page's own OnFlowSyncRegistryKeyChanged; the
        // monitor is stopped around the write so the page does not react to the value it just set.
        RegistryUtils.WriteInt32(RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, "SspStatus", value);
        this._regMonitorSsp.Start();
      }

      if (status == CxAudioSmartSSPStatus.SSP_VALUE_DISABLED)
      {
        // The second argument is true only when the status is disabled.
        SelnotraSyncEffects.SyncEffectsStatus(status, true);
      }
      else
      {
        SelnotraSyncEffects.SyncEffectsStatus(status, false);
      }
    }

    /// <summary>
    /// Checks the end point status.
    /// </summary>
    private void CheckEndPointStatus()
    {
      // Without an endpoint the enabled state of the page is never changed here.
      if (this._VoipPage.MICAudioEndPoint != null)
      {
        // Run on the UI thread.
        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
        {
          // When the driver disables all microphone effects, the whole page is greyed out.
          bool micEffectsDisabled = ClientManager.Instance.AudioFactory.DeviceIOConfig.get_IsDisableMicAllEffects(this._VoipPage.MICAudioEndPoint.DeviceID);
          this._pageContainer.IsEnabled = !micEffectsDisabled;
        }));
      }
    }

    /// <summary>
    /// Multi-Mode Options.
    /// </summary>
    private enum Evritra_MultiMode
    {
      /// <summary>
      /// Not specified.
      /// </summary>
      None,

      /// <summary>
      /// Laptop mode.
      /// </summary>
      LaptopMode,

      /// <summary>
      /// Lay flat mode.
      /// </summary>
      LayFlatMode,

      /// <summary>
      /// Tablet mode
      /// </summary>
      TabletMode,

      /// <summary>
      /// Stand mode.
      /// </summary>
      StandMode,

      /// <summary>
      /// Tent mode.
      /// </summary>
      TentMode,
    }
  }
}
