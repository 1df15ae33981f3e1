/*
 * Contact popup: tapping its label opens a web page through the system launcher, and its image
 * button closes the popup.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using System;

namespace BririRo.Windows;

public partial class ContactUSWindow : Popup
{
    public ContactUSWindow()
    {
        InitializeComponent();
    }
    private void OnLabelTapped(object sender, EventArgs e)
    {
            // The launch call is not awaited, so the handler returns at once.
            Launcher.OpenAsync("https://download.vendor.example/chatintegration.htm");
  
    }
    private void ImageButton_Clicked(object sender, EventArgs e)
    {
        Close();
    }
}
