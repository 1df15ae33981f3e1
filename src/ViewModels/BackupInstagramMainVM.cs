/*
 * Gives the Instagram backup screen its commands: both backup commands navigate onward only when
 * InstagramManager.CheckAuthorization(false) returns true, and going back returns to the root
 * page.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using BririRo.Helpers;
using BririRo.Instagram;
using BririRo.Services;

namespace BririRo.ViewModels
{
    public class BackupInstagramMainVM
    {
        public BackupInstagramMainVM() { }

        /// <summary>
        /// Each read of these expression-bodied properties creates a new Command instance rather
        /// than reusing one.
        /// </summary>
        public Command GoBackCommand => new Command(async () => await BackCommandMethod());
        public Command BackupEverthingCommand => new Command(() =>
        {
            if (InstagramManager.CheckAuthorization(false))
            {
                App.NavigationService.NavigateTo(AppPages.BackupInstagramDestView, null);
            }
        });
        public Command BackupPhotoAndVideoCommand => new Command(() =>
        {
            if (InstagramManager.CheckAuthorization(false))
            {
                App.NavigationService.NavigateTo(AppPages.BackupInstagramSelectImagesView, null);
            }
        });
        private async Task BackCommandMethod()
        {
            // Removes every page above the root of the main page's navigation stack.
            await Application.Current.MainPage.Navigation.PopToRootAsync();
        }
    }
}
