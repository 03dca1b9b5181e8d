/*
 * Declares two public callback types that each take an EndpointSettingsHandler sender; the second
 * also receives a new bool state.
 */
using System.Windows;

using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace SmartAudio.General.Client.MixerPage
{
    public delegate void OnEndPointSelectionChanged(EndpointSettingsHandler sender);
    public delegate void SelectionChangedHandler(EndpointSettingsHandler sender, bool newState);
}
