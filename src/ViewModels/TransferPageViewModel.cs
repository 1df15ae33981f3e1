/*
 * Lets the user choose the PC folder for a transfer, starting from the saved default, and opens
 * the transfer page with that path as parameter; the choice is not saved here.
 */
using BririRo.Helpers;
using BririRo.Properties;
using BririRo.Resources.Strings;
using BririRo.Services;

namespace BririRo.ViewModels;

public class TransferPageViewModel : BaseViewModel
{
    private string mCurrentDir = Settings1.Default.DefaultFolder;

    public string TransferLabel => OperatingSystem.IsMacCatalyst() ? AppResources.TransferfromBririRotoMAC : AppResources.TransferallfilesfromBririRotoPC;
    public string CurrentDir { get => mCurrentDir; set => Set(ref mCurrentDir, value); }

    public Command GoBackCommand => new Command(() => App.NavigationService.NavigateToRoot());
    public Command FolderCommand => new Command(async () => CurrentDir = await CommonMethods.PickFolder() ?? CurrentDir);

    public Command TransferCommand => new Command(async () =>
    {
        // An empty or blank folder shows an alert instead of navigating.
        if (string.IsNullOrWhiteSpace(CurrentDir))
            await CommonMethods.Alert(AppResources.Transfer, AppResources.PleaseChooseFolder);
        else
            await App.NavigationService.NavigateTo(AppPages.TransferToPCPage, CurrentDir);
    });
}
