using BririRo.Resources.Strings;
using BririRo.ViewModels;

namespace BririRo.Windows;

/// <summary>Shows a backup's progress: it starts the backup when it appears, returns to the root
/// when the backup has finished, and disposes the view model (cancelling a running copy) when it goes.</summary>
public partial class BackupDialogPage : ContentPage
{
    private readonly BackupDialogVM mBackupDialogVM;

    public BackupDialogPage(BackupDialogVM backupDialogVM)
    {
        InitializeComponent();
        BindingContext = mBackupDialogVM = backupDialogVM;
        mBackupDialogVM.Finished += () => MainThread.BeginInvokeOnMainThread(() => App.NavigationService.NavigateToRoot());
        // Asked on the copy's worker thread, which waits for the answer: Yes formats the Apple-formatted
        // drive to exFAT first, Cancel ends the backup.
        mBackupDialogVM.AppleFormatDetected += () => MainThread.InvokeOnMainThreadAsync(() =>
            Window.Page.DisplayAlertAsync(AppResources.FormatBririRoUSB, AppResources.AppleFormatDetectedMessage, AppResources.Yes, AppResources.Cancel)).Result ? true : null;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        MainThread.InvokeOnMainThreadAsync(mBackupDialogVM.StartBackup);
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        mBackupDialogVM.Dispose();
    }
}
