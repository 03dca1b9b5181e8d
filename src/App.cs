using System;
using System.Windows;
using SmartAudio.Core;
using SmartAudio.General.Client.MiscPage;
using SmartAudio.General.Client.MixerPage;
using SmartAudio.General.Client.VoipPage;

namespace SmartAudio.General
{
    /// <summary>
    /// The program's start: the controller creates the application's objects, then the main
    /// window shows one page per handler, each connected to its client module.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main(string[] args)
        {
            ClientManager.Instance.CmdLine.Parse(args);
            App app = new App();

            ApplicationController controller = new ApplicationController();
            controller.Initialize();

            MainWindow window = new MainWindow();
            window.Connect(new (Handler, string)[]
            {
                (new MixerPageHandler(), AvailableClientModules.MixerPageClient),
                (new VoipPageHandler(), AvailableClientModules.VoipPageClient),
                (new VoiceEffectPageHandler(), AvailableClientModules.VoiceEffectPageClient),
                (new MiscPageHandler(), AvailableClientModules.MiscPageClient)
            });
            app.Run(window);
        }
    }
}
