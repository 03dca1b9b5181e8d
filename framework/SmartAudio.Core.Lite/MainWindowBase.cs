using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SmartAudio.Core.Audio;
using SmartAudio.Core.Controls;

namespace SmartAudio.Core
{
    /// <summary>
    /// Main window of an application: one tab per page handler in MainContainerControl.
    /// </summary>
    public class MainWindowBase : Window
    {
        #region ctor
        public MainWindowBase(string uniqueId, Rect bounds)
        {
            UniqueID = uniqueId;
            Left = bounds.Left;
            Top = bounds.Top;
            Width = bounds.Width;
            Height = bounds.Height;
        }
        #endregion

        #region Properties
        public string UniqueID { get; private set; }

        public TabControl MainContainerControl { get; set; }
        #endregion

        #region Virtual methods
        /// <summary>
        /// Connects each page handler to the client module whose UniqueID is paired with it, and
        /// adds one tab for it. objectToConnect holds the (handler, client module ID) pairs.
        /// </summary>
        public virtual bool Connect(object objectToConnect)
        {
            ApplicationControllerBase controller = ClientManager.Instance.ApplicationController;
            if (controller != null)
            {
                Title = controller.ApplicationName;
                ToolTip = controller.ApplicationTooltip;
            }

            foreach ((Handler handler, string clientId) in (IEnumerable<(Handler, string)>)objectToConnect)
            {
                try
                {
                    AudioFeatureClientModule client = ClientManager.Instance.ClientModules.Find(module => module.UniqueID == clientId);
                    handler.Connect(client);
                    MainContainerControl.Items.Add(CreateChildItem(handler));
                }
                catch (Exception ex)
                {
                    SmartAudioLog.Log("SmartAudio.Core.MainWindowBase.Connect()", Severity.Error, "Failed to connect " + handler.UniqueID, ex);
                }
            }

            return OnApplyStyles();
        }

        public virtual SmartAudioTabItem CreateChildItem(Handler handler)
        {
            return new SmartAudioTabItem { Header = handler.DisplayName, Content = handler, AudioClient = handler.AudioClient };
        }

        /// <summary>
        /// Applies the window's styles; the base keeps the default styles.
        /// </summary>
        public virtual bool OnApplyStyles()
        {
            return MainContainerControl != null;
        }

        /// <summary>
        /// Selects the first page when the window is activated and no page is selected.
        /// </summary>
        public virtual void ReactivateDefaultPage()
        {
            if (MainContainerControl != null && MainContainerControl.SelectedIndex < 0 && MainContainerControl.Items.Count > 0)
            {
                MainContainerControl.SelectedIndex = 0;
            }
        }
        #endregion

        #region Window handling
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            ReactivateDefaultPage();
        }

        protected void Fire_OnCloseWindow(Window window)
        {
            window.Close();
        }

        protected void Fire_OnMinimizeWindow(Window window)
        {
            window.WindowState = WindowState.Minimized;
        }
        #endregion
    }
}
