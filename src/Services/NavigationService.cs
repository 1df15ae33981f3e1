/*
 * Opens the app's pages from an AppPages value, by pushing a new page onto the first window's
 * navigation stack. It can also pop that stack back to its root, or replace the whole stack with a
 * new dashboard.
 */
using BririRo.Facebook;
using BririRo.Instagram;
using BririRo.Pages;
using BririRo.ViewModels;
using BririRo.Views;
using BririRo.Windows;

namespace BririRo.Services;

/// <summary>
/// Each value is turned into a new page by NavigateTo.
/// </summary>
public enum AppPages
{
    TransferPage,
    TransferToPCPage,
    BackupToUSBPage,
    BackupDialogPage,
    DefaultFolderPage,
    /// <summary>
    /// The Facebook and Instagram sign-ins push these main views once the token is saved.
    /// </summary>
    BackupFacebookMainView,
    /// <summary>
    /// NavigateTo casts its parameter to a MediaResult array for this page, so any other type
    /// throws InvalidCastException.
    /// </summary>
    BackupFacebookDestView,
    BackupFacebookSelectImagesView,
    BackupInstagramMainView,
    BackupInstagramDestView,
    /// <summary>
    /// NavigateTo has no arm naming this value: its default arm builds this view, and it would do
    /// the same for any unlisted value.
    /// </summary>
    BackupInstagramSelectImagesView,
}

public class NavigationService
{
    /// <summary>
    /// Read anew on each call, so pushes land on the page that ShowDashboard put in place.
    /// </summary>
    static INavigation Navigation => Application.Current.Windows[0].Page.Navigation;

    /// <summary>Pushes the page made for that value; the parameter goes to its constructor.</summary>
    public Task NavigateTo(AppPages page, object parameter) => Navigation.PushAsync(page switch
    {
        AppPages.TransferPage => new TransferPage(),
        AppPages.TransferToPCPage => new TransferToPCPage((string)parameter),
        AppPages.BackupToUSBPage => new BackupToUSBPage(),
        AppPages.BackupDialogPage => new BackupDialogPage((BackupDialogVM)parameter),
        AppPages.DefaultFolderPage => new DefaultFolderPage(),
        AppPages.BackupFacebookMainView => new BackupFacebookMainView(),
        AppPages.BackupFacebookDestView => new BackupFacebookDestView((FacebookManager.MediaResult[])parameter),
        AppPages.BackupFacebookSelectImagesView => new BackupFacebookSelectImagesView(),
        AppPages.BackupInstagramMainView => new BackupInstagramMainView(),
        AppPages.BackupInstagramDestView => new BackupInstagramDestView((InstagramManager.MediaResult[])parameter),
        _ => new BackupInstagramSelectImagesView(),
    });

    /// <summary>
    /// Pops back to the root page of the current stack.
    /// </summary>
    public Task NavigateToRoot() => Navigation.PopToRootAsync();

    /// <summary>Makes a new dashboard the window's root, so going back never leaves it.</summary>
    public void ShowDashboard() => Application.Current.Windows[0].Page = new NavigationPage(new DashboardPage());
}
