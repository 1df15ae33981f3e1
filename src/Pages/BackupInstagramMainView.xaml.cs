/*
 * Shows the Instagram backup page with a new view model, and labels it with the saved Instagram
 * user name.
 */
using BririRo.ViewModels;

namespace BririRo.Pages;

public partial class BackupInstagramMainView : ContentPage
{
    public BackupInstagramMainView()
	{
        InitializeComponent();
        this.BindingContext = new BackupInstagramMainVM();
        // Runs after InitializeComponent, which creates the named labels; with user name "ana"
        // this reads "ana's " plus the localized text.
        username.Text = Properties.Settings1.Default.InstagramUserName + "'s " + BririRo.Resources.Strings.AppResources.PhotosandVideos;
        username2.Text = Properties.Settings1.Default.InstagramUserName;

    }
}
