/*
 * RegistryUtils opens a hive in the default view plus one subkey, then reads or writes a value. It
 * logs any exception and returns false or null. RegistryMonitor calls Start to record a baseline
 * and start a timer. The timer then rereads the value every 500 ms and raises
 * RegistryKeyChangedEvent when the value differs from the last one seen. Stop ends polling.
 * IsFlowInstalled uses ReadValue only to test whether a value exists.
 */
using System;
using System.Threading;
using Microsoft.Win32;

namespace SmartAudio.Core.WinSDKHelpers
{
    /// <summary>
    /// Reads and writes registry values; each call returns false where it cannot.
    /// </summary>
    public static class RegistryUtils
    {
        /// <summary>
        /// On false, value keeps whatever the caller passed in.
        /// </summary>
        public static bool ReadInt32(RegistryHive hive, string key, string valueName, ref int value)
        {
            object read = ReadValue(hive, key, valueName);
            if (read == null)
            {
                return false;
            }
            value = Convert.ToInt32(read);
            return true;
        }

        public static bool WriteInt32(RegistryHive hive, string key, string valueName, int value)
        {
            try
            {
                // RegistryView.Default follows the process's bitness, so a 32-bit process sees the
                // redirected view.
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
                using (RegistryKey subKey = baseKey.CreateSubKey(key))
                {
                    // CreateSubKey opens the path with write access and creates any missing keys.
                    // A write that is denied, such as one under LocalMachine without admin rights,
                    // throws and returns false.
                    subKey.SetValue(valueName, value, RegistryValueKind.DWord);
                }
                return true;
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.Core.WinSDKHelpers.RegistryUtils.WriteInt32()", Severity.Error, key + "\\" + valueName, ex);
                return false;
            }
        }

        /// <summary>
        /// The value, or null where it is missing or cannot be read.
        /// </summary>
        internal static object ReadValue(RegistryHive hive, string key, string valueName)
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
                using (RegistryKey subKey = baseKey.OpenSubKey(key))
                {
                    // A missing key gives a null subKey, and a missing value gives a null from
                    // GetValue; both return null.
                    return subKey == null ? null : subKey.GetValue(valueName);
                }
            }
            catch (Exception ex)
            {
                SmartAudioLog.Log("SmartAudio.Core.WinSDKHelpers.RegistryUtils.ReadValue()", Severity.Error, key + "\\" + valueName, ex);
                return null;
            }
        }
    }

    /// <summary>
    /// Watches one registry value between Start and Stop, and raises RegistryKeyChangedEvent with
    /// RegistryValueEventArgs each time it changes.
    /// </summary>
    public class RegistryMonitor<T>
    {
        public class RegistryValueEventArgs : EventArgs
        {
            public T valueBefore;
            public T valueAfter;
        }

        /// <summary>
        /// In milliseconds; used both as the first delay and as the period.
        /// </summary>
        private const int PollInterval = 500;
        private readonly RegistryHive _hive;
        private readonly string _registryKey;
        private readonly T _defaultValue;
        private T _value;
        private Timer _timer;

        public readonly string _registryValueName;

        public RegistryMonitor(RegistryHive hive, string key, string valueName, T defaultValue)
        {
            _hive = hive;
            _registryKey = key;
            _registryValueName = valueName;
            _defaultValue = defaultValue;
        }

        public event EventHandler RegistryKeyChangedEvent;

        public void Start()
        {
            lock (this)
            {
                // Rereading here means a change made between Stop and a later Start is taken as
                // the new baseline and not reported.
                _value = Read();
                // A second Start while running keeps the existing timer.
                if (_timer == null)
                {
                    // Timer ticks, and so the event handlers, run on thread-pool threads.
                    _timer = new Timer(Poll, null, PollInterval, PollInterval);
                }
            }
        }

        public void Stop()
        {
            lock (this)
            {
                if (_timer != null)
                {
                    // Dispose does not wait for a tick already running; Poll checks _timer under
                    // the lock, so such a tick reports nothing.
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        private T Read()
        {
            object value = RegistryUtils.ReadValue(_hive, _registryKey, _registryValueName);
            // A missing value reads as the default. For T int, a DWORD of 1 converts to 1.
            return value == null ? _defaultValue : (T)Convert.ChangeType(value, typeof(T));
        }

        private void Poll(object state)
        {
            RegistryValueEventArgs args;
            lock (this)
            {
                T value = Read();
                // Equals compares the boxed values, so an unchanged value raises no event.
                if (_timer == null || Equals(value, _value))
                {
                    return;
                }
                args = new RegistryValueEventArgs { valueBefore = _value, valueAfter = value };
                _value = value;
            }

            // The event is raised outside the lock, so Start or Stop called from another thread
            // does not wait for the handlers.
            EventHandler handler = RegistryKeyChangedEvent;
            if (handler != null)
            {
                // The args are passed as EventArgs; handlers cast them to RegistryValueEventArgs
                // to read valueBefore and valueAfter.
                handler(this, args);
            }
        }
    }
}

namespace SmartAudio.Core.Utilities
{
    public static class SharedUiUtilities
    {
        /// <summary>
        /// The flow application is installed where it keeps its SSP status under AppSyncKey.
        /// </summary>
        public static bool IsFlowInstalled
        {
            // Only whether the value exists is checked; its content is not used.
            get { return WinSDKHelpers.RegistryUtils.ReadValue(RegistryHive.LocalMachine, GlobalDefinitions.AppSyncKey, "SspStatus") != null; }
        }
    }
}
