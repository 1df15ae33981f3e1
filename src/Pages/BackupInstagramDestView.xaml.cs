/*
 * Sets the transfer button's label by platform, binds a view model built from the given media
 * results, and shows the saved Instagram user name in two labels.
 */
using BririRo.Instagram;
using BririRo.Resources.Strings;
using BririRo.ViewModels;

namespace BririRo.Pages;

public partial class BackupInstagramDestView : ContentPage
{
    public BackupInstagramDestView(InstagramManager.MediaResult[] mediaResults)
    {
        InitializeComponent();
        // Mac Catalyst gets the Mac folder wording, and every other platform gets the PC folder
        // text.
        if (OperatingSystem.IsMacCatalyst())
            TransferToBririRoButton.Text = AppResources.TransfertoBririRoMacFolder;
        else
            TransferToBririRoButton.Text = AppResources.TransfertoBririRoPCFolder;

        BindingContext = new BackupInstagramDestVM(mediaResults);
        // For a saved name "ann", this shows "ann's " followed by the localized photos-and-videos
        // text.
        username.Text = Properties.Settings1.Default.InstagramUserName + "'s " + AppResources.PhotosandVideos;
        username2.Text = Properties.Settings1.Default.InstagramUserName;
    }
}
