/*
 * Commands for the Facebook backup start page. The two backup choices navigate to the destination
 * page or the image selection page, but only when FacebookManager.CheckAuthorization(false, false)
 * returns true; otherwise nothing happens. The back command pops the navigation stack to its root
 * page.
 */
using BririRo.Facebook;
using BririRo.Services;
using BririRo.Views;
using CommunityToolkit.Maui.Core.Platform;

namespace BririRo.ViewModels;
public class BackupFacebookMainVM 
{
    public Command GoBackCommand
    {
        get
        {
            return new Command(async () =>
            {
                await BackCommandMethod();
            });
        }
    }

    public Command BackupEverthingCommand
    {
        get
        {
            return new Command( () =>
            {
                // A failed authorization check leaves the user on this page with no message.
                if (FacebookManager.CheckAuthorization(false, false) )
                {
                    App.NavigationService.NavigateTo(AppPages.BackupFacebookDestView, null);
                }
            });
        }
    }

    public Command BackupPhotoAndVideoCommand
    {
        get
        {
            return new Command(() =>
            {
                if (FacebookManager.CheckAuthorization(false, false))
                {
                    App.NavigationService.NavigateTo(AppPages.BackupFacebookSelectImagesView, null);
                }
            });
        }
    }

    /// <summary>
    /// Returns only after PopToRootAsync has finished.
    /// </summary>
    private async Task BackCommandMethod()
    {
        await Application.Current.MainPage.Navigation.PopToRootAsync();
    }
}
