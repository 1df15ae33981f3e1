/*
 * Sets up a page for Facebook media results: it labels the transfer button by platform, passes the
 * media array to a view model used as binding context, and fills two labels from the saved user
 * name.
 */
using BririRo.Facebook;
using BririRo.ViewModels;

namespace BririRo.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BackupFacebookDestView : ContentPage
{
    private FacebookManager.MediaResult[] _mediaResults;

    // Constructor
    public BackupFacebookDestView(FacebookManager.MediaResult[] mediaResults)
    {
        InitializeComponent();
		// Mac Catalyst shows the Mac-folder label; every other platform shows the PC-folder label.
		if (OperatingSystem.IsMacCatalyst())
		{
			TransferToBririRoButton.Text = BririRo.Resources.Strings.AppResources.TransfertoBririRoMacFolder;
		}
		else
		{
			TransferToBririRoButton.Text = BririRo.Resources.Strings.AppResources.TransfertoBririRoPCFolder;
		}
		_mediaResults = mediaResults;
        
         
        BindingContext = new BackupFacebookDestVM(_mediaResults);
        // The stored name is followed by "'s " and the localized photos-and-videos text.
        username.Text = Properties.Settings1.Default.FacebookUserName+"'s " + BririRo.Resources.Strings.AppResources.PhotosandVideos;
        username2.Text = Properties.Settings1.Default.FacebookUserName;


    }

}
