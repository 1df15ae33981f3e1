/*
 * Builds a page bound to a fresh backup view model and fills two named controls from the saved
 * Facebook user name.
 */
using BririRo.ViewModels;
namespace BririRo.Pages;

public partial class BackupFacebookMainView : ContentPage
{
	public BackupFacebookMainView()
	{
		InitializeComponent();
		BindingContext = new BackupFacebookMainVM();

        // Appends "'s " and the localized resource text to the saved name, so a name X reads "X's
        // " plus that text.
        username.Text = Properties.Settings1.Default.FacebookUserName + "'s " + BririRo.Resources.Strings.AppResources.PhotosandVideos;
        username2.Text = Properties.Settings1.Default.FacebookUserName;

    }
}
