// Stand-in for the UwpLauncher.exe helper program that the control panel starts to check for and
// launch store apps. Its exit code is its answer:
//   /check <uri> <pfn>  1 when the URI's scheme is registered as a URL protocol handler, else 0
//   /silentrec          0: the stand-in cannot record
//   <uri>               opens the URI through the shell; 1 when that started, else 0
using System;
using System.Diagnostics;
using Microsoft.Win32;

internal static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length == 0)
        {
            return 0;
        }

        switch (args[0].ToLowerInvariant())
        {
            case "/check":
                return args.Length > 1 && IsProtocolRegistered(args[1]) ? 1 : 0;
            case "/silentrec":
                return 0;
            default:
                return Open(args[0]) ? 1 : 0;
        }
    }

    private static bool IsProtocolRegistered(string uri)
    {
        int colon = uri.IndexOf(':');
        string scheme = colon > 0 ? uri.Substring(0, colon) : uri;
        try
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(scheme))
            {
                return key != null && key.GetValue("URL Protocol") != null;
            }
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex.Message);
            return false;
        }
    }

    private static bool Open(string uri)
    {
        try
        {
            using (Process process = Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true }))
            {
                return true;
            }
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex.Message);
            return false;
        }
    }
}
