/*
 * Asks the user to confirm when a headphone volume is raised past the limit threshold, and reports
 * whether the change may stand. One lazily created instance keeps the last checked volume and the
 * user's answer between calls. The crossing test only works if every volume check goes through
 * HeadPhoneLimitCheck on that instance.
 */
using CxHDAudioAPILib;
using System.Windows;

using SmartAudio.Core;
using System.Windows.Controls;
using SmartAudio.Localization.Properties;
using SmartAudio.General.Core.Resources.Themes.Templates.Controls;

namespace SmartAudio.General.Client.MixerPage
{
    /// <summary>
    /// A singleton to manage the showing of the headphone limit warnning.
    /// </summary>
    internal class HeadPhoneLimiterMgr
    {
        #region SINGLETON IMPLEMENTATION

        /// <summary>
        /// Thread safe singleton with double-checked locking.
        /// </summary>
        internal static HeadPhoneLimiterMgr Singleton
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check under
                // the lock keeps two first callers from both creating one, and the volatile field
                // publishes the finished instance to other threads.
                if (_Instance == null)
                {
                    lock (_InstanceLock)
                    {
                        if (_Instance == null)
                        {
                            _Instance = new HeadPhoneLimiterMgr();
                        }
                    }
                }

                return (_Instance);
            }
        }

        /// <summary>
        /// The singleton instance.
        /// </summary>
        private static volatile HeadPhoneLimiterMgr _Instance = null;

        /// <summary>
        /// Lock on singleton instance.
        /// </summary>
        private static object _InstanceLock = new object();

        #endregion

        #region ctor

        /// <summary>
        /// A singleton to manage the showing of the headphone limit warnning.
        /// </summary>
        public HeadPhoneLimiterMgr()
        {
        }
        #endregion

        #region Private Members

        /// <summary>
        /// An accepted dialog lasts only until the next call that does not cross the threshold
        /// upward, because that call clears this flag.
        /// </summary>
        private bool _bAllowed = false;
        /// <summary>
        /// Set while the dialog is open, so calls made in the meantime return true without any
        /// check.
        /// </summary>
        private bool _bIsShowMessage = false;
        private double _PreviousCheckVolume;

        #endregion
        public bool HeadPhoneLimitCheck(double nVolume)
        {
            bool bRet = true;
            if (!_bIsShowMessage)
            {
                uint threshHold = GlobalDefinitions.HeadphoneLimitThreshold;
                // Only an upward crossing counts. With a threshold of 60, going from 55 to 65 asks
                // the user. Going from 65 to 70, or from 50 to 55, just records the new volume.
                if (nVolume > threshHold && _PreviousCheckVolume <= threshHold)
                {
                    if (!_bAllowed)
                    {
                        _bIsShowMessage = true;
                        MetroMessageBox dlgHpLimiter = new MetroMessageBox(Resources.SA_HEADPHONE_LIMITER_BOX_TEXT1, Resources.SA_HEADPHONE_LIMITER_BOX_TEXT2
                            , Resources.SA_ALLOW, Resources.SA_DONT_ALLOW);
                        // ShowDialog returns a nullable bool, so only an explicit true counts as
                        // allowing the change. Closing the box in any other way counts as a
                        // refusal.
                        if (true == dlgHpLimiter.ShowDialog())
                        {
                            _bAllowed = true;
                            _PreviousCheckVolume = nVolume;
                        }
                        else
                        {
                            bRet = false;
                            // The threshold is stored instead of the refused volume, so the next
                            // check above it is again a crossing and the dialog appears again.
                            _PreviousCheckVolume = threshHold;
                        }

                        _bIsShowMessage = false;
                    }
                }
                else
                {
                    _bAllowed = false;
                    _PreviousCheckVolume = nVolume;
                }
            }

            // True unless the user refused at this call.
            return (bRet);
        }
        public uint HeadPhoneLimitThreshold
        {
            get
            {
                return GlobalDefinitions.HeadphoneLimitThreshold;
            }
        }
    }
}
