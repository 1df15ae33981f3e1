/*
 * Code-behind for a MAUI page that shows a hover popup describing the removable drive's state,
 * read from the shared DataStore.Instance flags. The constructor adjusts layout on Windows.
 * Pointer entry fills and shows the popup, and pointer removal hides it.
 */
using System.Buffers.Text;
using System.Net.NetworkInformation;
using BririRo.Handler;
using BririRo.Helpers;
using BririRo.Resources.Strings;
using BririRo.ViewModels;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;

namespace BririRo.Pages
{
    public partial class DashboardPage : ContentPage
    {
        public DashboardPage()
        {
            InitializeComponent();

            // Only on WinUI are the support panel and year label centered; other platforms keep
            // the layout from XAML.
            if (DeviceInfo.Platform == DevicePlatform.WinUI)
            {
                EmailSupportPanel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                Yearlbl.HorizontalOptions = LayoutOptions.Center;
            }
        }

        private void OnPointerEntered(object sender, PointerEventArgs e)
        {
            // Image senders leave the popup untouched. The interrupted check runs before the
            // recognized check, so a disconnected drive takes priority.
            if (sender is Image image)
            {
            }
            else if (DataStore.Instance.IsUSBInterrupted)
            {
                promtUserAboutDevice.Text = "Your removable drive is disconnected, Please Reconnect you device to proceed";
                connected.Text = "Disconnected";
                popupContent.IsVisible = true;
            }
            else if (DataStore.Instance.IsUSBRecognized)
            {
                promtUserAboutDevice.Text = Helpers.CommonMethods.GetTranslation("PleaseConnectUSB");
                // Shows only the first storage device, so this branch expects the list to hold at
                // least one entry.
                Info.Text = $"{DataStore.Instance.GetStorageDevices[0].Name}  {DataStore.Instance.GetStorageDevices[0].Size}";
                popupContent.IsVisible = true;
            }
            else
            {
                promtUserAboutDevice.Text = App.AppResource.GetResourceObjectStringValue("PleaseCheckDeviceMessage");
                // The visibility is read before it is set below, so Info repeats the prompt only
                // if the popup was already showing.
                Info.Text = popupContent.IsVisible == true ? $"{promtUserAboutDevice.Text}" : "";
                popupContent.IsVisible = true;
            }
        }

        // Event handler when the mouse leaves the image
        private void OnPointerRemoved(object sender, PointerEventArgs e)
        {
            // Hides the popup whatever drive state produced it.
            popupContent.IsVisible = false;
        }
    }
}
