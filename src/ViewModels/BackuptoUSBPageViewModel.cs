/*
 * Offers two ways to back up onto the USB drive: the user's Pictures and Videos folders, or one
 * folder the user picks. Both paths end in Backup, which checks drive access and then opens the
 * progress page with the source list and the drive's root as target.
 */
using BririRo.Helper;
using BririRo.Helpers;
using BririRo.Services;

namespace BririRo.ViewModels;

public class BackuptoUSBPageViewModel : BaseViewModel
{
    public Command GoBackCommand => new Command(() => App.NavigationService.NavigateToRoot());

    /// <summary>Backs up the user's Pictures and Videos folders.</summary>
    public Command BackupToDefaultFolderCommand => new Command(() => Backup(
        new[] { Environment.SpecialFolder.MyPictures, Environment.SpecialFolder.MyVideos }
            .Select(folder => Environment.GetFolderPath(folder, Environment.SpecialFolderOption.DoNotVerify)).Where(Directory.Exists).ToList()));

    public Command BackupSelectedCommand => new Command(async () =>
    {
        var folder = await CommonMethods.PickFolder();
        if (folder != null)
            Backup(new List<string> { folder });
    });

    /// <summary>Shows the backup progress page, which copies the folders to the drive's root.</summary>
    private static void Backup(List<string> from)
    {
        if (DriveManager.CheckAccess(true))
            App.NavigationService.NavigateTo(AppPages.BackupDialogPage, new BackupDialogVM(from, DriveManager.GetUsbDrive().RootDirectory.FullName));
    }
}
