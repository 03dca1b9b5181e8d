/*
 * Runs the helper executable UwpLauncher.exe as a child process for one of the UwpLauncherCmd
 * commands and reports success from its exit code. A lazily created singleton exposes SentCommand.
 * SentCommand checks that the helper file exists, builds a command line through Convert2Command,
 * starts the helper and blocks until it exits.
 */
using System;

using System.Diagnostics;
using System.IO;

using SmartAudio.Core;

namespace SmartAudio.General.Shared
{
    public sealed class UwpLauncher
    {
        #region Uwp Launcher Command Definition
        public enum UwpLauncherCmd
        {
            LaunchApp = 0,
            CheckAppInstalled = 1,
            SilentRecord = 2
            // more commands can add here and implement in Convert2Command()
        }
        #endregion

        #region Singleton
        private static volatile UwpLauncher m_objInstance = null;
        private static object m_objInstanceLock = new object();

        internal static UwpLauncher Singleton
        {
            get
            {
                // Double-checked locking. The volatile field makes the unlocked outer read see a
                // fully built instance, and the second check inside the lock stops two racing
                // threads from creating two instances.
                if (m_objInstance == null)
                {
                    lock (m_objInstanceLock)
                    {
                        if (m_objInstance == null)
                        {                            
                            m_objInstance = new UwpLauncher();
                        }                       
                    }
                }

                return m_objInstance;                
            }
        }

        #endregion     
    
        #region UWPLauncher Methods
        private UwpLauncher() { }

        public bool SentCommand(UwpLauncherCmd Cmd, Object[] Args = null)
        {
            bool bRet = false;

            try
            {
                // This is a relative path, so File.Exists resolves it against the process's
                // current directory. If the file is missing, SentCommand returns false without
                // starting anything.
                if (FileExist(".\\UwpLauncher.exe"))
                {
                    Process uwpLauncher = new Process();

                    uwpLauncher.StartInfo.FileName = ".\\UwpLauncher.exe";
                    uwpLauncher.StartInfo.Arguments = Convert2Command(Cmd, Args);
                    
                    uwpLauncher.Start();
                    // WaitForExit has no timeout, so the calling thread blocks for as long as the
                    // helper runs.
                    uwpLauncher.WaitForExit();

                    int iExitCode = uwpLauncher.ExitCode;
                    // Only exit code 1 counts as success; 0 or any other code returns false.
                    if (iExitCode == 1)
                    {                    
                        bRet = true; //! bRet indicates whether UWP app was launched by UwpLauncher successfully.
                    }
                    uwpLauncher.Dispose();
                }
            }
            catch (Exception e)
            {
                SmartAudioLog.Log("SmartAudio.General:On3rdPartyButton_Clicked", Severity.ERROR, e.Message);
            }

            return bRet;
        }

        private String Convert2Command(UwpLauncherCmd Cmd, Object[] Args)
        {
            string command = "";
            switch(Cmd)
            {
                case UwpLauncherCmd.LaunchApp:
                   // LaunchApp adds no switch, so its command line holds only the arguments, e.g.
                   // Args {"x"} gives " x" with a leading space.
                   break;
                case UwpLauncherCmd.CheckAppInstalled:
                    command = "/check";
                    break;
                case UwpLauncherCmd.SilentRecord:
                    command = "/silentrec";
                    break;          
                default:
                    break;     
            }

            // make up arguments
            if (Args != null)
            {
                foreach (Object arg in Args)
                {
                    // Each argument is appended after a single space using ToString(), e.g.
                    // CheckAppInstalled with {"abc", 5} gives "/check abc 5". A null element
                    // throws here, and SentCommand catches and logs it and returns false.
                    command += " " + arg.ToString();
                }
            }

            return command;
        }

        private bool FileExist(String file)
        {
            bool exist = File.Exists(file);
            if (!exist)
            {
                SmartAudioLog.Log("SmartAudio.General:FileExist() File = " + file + " is not existed", Severity.ERROR, "File not found");
            }

            return exist;
        }
        #endregion
    }
}
