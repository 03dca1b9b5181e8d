using System;
using System.Diagnostics;

namespace SmartAudio.Core
{
    /// <summary>
    /// The two spellings of error, warning and info are the same severity.
    /// </summary>
    public enum Severity
    {
        Debug,
        Diagnostics,
        Info,
        Information = Info,
        Warning,
        WARNING = Warning,
        Error,
        ERROR = Error
    }

    /// <summary>
    /// Writes one line per call (time, severity, source, message, exception) through Trace.
    /// </summary>
    public static class SmartAudioLog
    {
        public static void Log(string source, Severity severity, string message)
        {
            Log(source, severity, message, null);
        }

        public static void Log(string source, Severity severity, Exception exception)
        {
            Log(source, severity, exception.Message, exception);
        }

        public static void Log(string source, Severity severity, string message, Exception exception)
        {
            Trace.WriteLine(string.Format("{0:O} {1} {2}: {3}{4}", DateTime.Now, severity, source, message,
                exception == null ? string.Empty : " | " + exception.ToString().Replace(Environment.NewLine, " ")));
        }
    }
}
