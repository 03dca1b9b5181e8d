/*
 * Mirrors the on/off state of voice effects into integer values under one HKEY_LOCAL_MACHINE
 * subkey. Each effect gets one value, named after its EFFECTS_STATUS member and set to 0 for off
 * or 1 for on. One public overload takes a voice-effects object with a flag per effect, and the
 * other takes a single status enum; both send every write through SetStatus. Each overload either
 * records the current effects with DMStatus off, or, when asked to disable, sets only DMStatus on
 * and leaves the other values as they were.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using SmartAudio.Core.WinSDKHelpers;
using SmartAudio.Core;
using CxHDAudioAPILib;
using SmartAudio.Core.Client;

namespace SmartAudio.General.Client.VoipPage
{
    /// <summary>
    /// Writes the voice effects status to the registry so that an external service can read it.
    /// </summary>
    sealed class SelnotraSyncEffects
    {
        #region Members
        private const string REG_SUBKEY = @"Software\Evritra\Audio\Integrated";
        #endregion
        #region Private method
        /// <summary>
        /// Set effects status
        /// </summary>
        private static bool SetStatus(EFFECTS_STATUS eStatus, STATUS_VAR nVar)
        {
            // The value name comes from the enum member's name, e.g. EFFECTS_STATUS.BFStatus
            // writes the value "BFStatus", and the data is the STATUS_VAR number cast to Int32.
            return RegistryUtils.WriteInt32(RegistryHive.LocalMachine
                , REG_SUBKEY
                , eStatus.ToString()
                , (Int32)nVar); 
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Saves and syncs the effects settings to the registry
        /// so they can be read from outside.
        /// </summary>
        public static bool SyncEffectsStatus(CxHDAudioVoiceEffectsClass effects, bool bDisableEffects = false)
        {
            bool retVal = false;
            
            try
            {
                if (!bDisableEffects)
                {
                    // DMStatus is Off on this path and On on the disable path, so this one value
                    // is what tells the two branches apart in the registry.
                    SetStatus(EFFECTS_STATUS.DMStatus, STATUS_VAR.Off);
                    SetStatus(EFFECTS_STATUS.BFStatus, effects.BeamForming ? STATUS_VAR.On : STATUS_VAR.Off);
                    SetStatus(EFFECTS_STATUS.VEStatus, effects.AcousticEchoCanceller ? STATUS_VAR.On : STATUS_VAR.Off);
                    SetStatus(EFFECTS_STATUS.NSStatus, effects.MicrophoneNoiseReduction? STATUS_VAR.On : STATUS_VAR.Off);
                    SetStatus(EFFECTS_STATUS.KNStatus, effects.FM_KeyboardNoiseSuppression ? STATUS_VAR.On : STATUS_VAR.Off);
                    SetStatus(EFFECTS_STATUS.FFStatus, effects.FM_FarFieldPickUp? STATUS_VAR.On : STATUS_VAR.Off);
                    SetStatus(EFFECTS_STATUS.VRStatus, effects.VoiceRecognition ? STATUS_VAR.On : STATUS_VAR.Off);
                }
                else if(bDisableEffects)
                {
                    /// Disable effects, but just only keep the dolby mode
                    SetStatus(EFFECTS_STATUS.DMStatus, STATUS_VAR.On);
                }
                // retVal becomes true once every write has run without throwing; the bool returned
                // by each SetStatus call is not checked.
                retVal = true;
            }
            catch(Exception e) 
            {
                retVal = false;
                SmartAudioLog.Log("[SelnotraSyncEffects] SyncEffectsStatus failed", Severity.ERROR, e.Message);
            }
            return retVal;
        }

        public static bool SyncEffectsStatus(CxAudioSmartSSPStatus effects, bool bDisableEffects = false)
        {
            bool retVal = false;
            
            try
            {
                if (!bDisableEffects)
                {
                    SetStatus(EFFECTS_STATUS.DMStatus, STATUS_VAR.Off);
                    // The argument is a single enum value, so at most one of BF, VR and FF can be
                    // On, e.g. FM_STATUS_ON writes BF=0, VR=0, FF=1. This overload does not write
                    // KN, VE or NS, so they keep their earlier values.
                    SetStatus(EFFECTS_STATUS.BFStatus, effects == CxAudioSmartSSPStatus.CX_SMARTSSP_STATUS_BEAMFORMING ? STATUS_VAR.On : STATUS_VAR.Off);
                    SetStatus(EFFECTS_STATUS.VRStatus, effects == CxAudioSmartSSPStatus.ENR_ON ? STATUS_VAR.On : STATUS_VAR.Off);
                    SetStatus(EFFECTS_STATUS.FFStatus, effects == CxAudioSmartSSPStatus.FM_STATUS_ON ? STATUS_VAR.On : STATUS_VAR.Off);
                }
                else if(bDisableEffects)
                {
                    /// Disable effects, but just only keep the dolby mode
                    SetStatus(EFFECTS_STATUS.DMStatus, STATUS_VAR.On);
                }
                retVal = true;
            }
            catch(Exception e) 
            {
                retVal = false;
                SmartAudioLog.Log("[SelnotraSyncEffects] SyncEffectsStatus failed", Severity.ERROR, e.Message);
            }
            return retVal;
        }
        #endregion

        #region Private Enum
        /// <summary>
        /// Member names double as registry value names, so renaming a member changes which value
        /// gets written.
        /// </summary>
        private enum EFFECTS_STATUS
        {
            BFStatus = 0,
            KNStatus = 1,
            FFStatus = 2,
            VEStatus = 3,
            NSStatus = 4,
            DMStatus = 5,
            VRStatus = 6
        };


        private enum STATUS_VAR
        {
            Off = 0,
            On = 1,
            NotSupport = 0xFF
        };
        #endregion

    }
}
