/*
 * Drives the backup, transfer and default-folder flows end to end, either through the launched
 * window and its dashboard commands or by building view models and the TransferManager directly.
 * AppHost supplies temporary folders, the launched window, scripted answers through Answer,
 * captured Output and Eventually for waiting on background work. Some tests hook the navigation
 * page's Pushed event to grab the dialog view model of a run before it finishes. One test changes
 * the process-wide PATH and restores it in a finally block.
 */
using BririRo.Helper;
using BririRo.Pages;
using BririRo.Properties;
using BririRo.ViewModels;
using BririRo.Windows;

namespace BririRo.Tests;

public class UsbTests
{
    [Fact]
    public void BackupOfAPickedFolderLandsOnTheDriveAndIsCountedAndViewFolderOpensIt()
    {
        var usb = AppHost.Folder();
        var pictures = AppHost.Folder("a.jpg", "b.png", "trip/c.jpg");
        // A file browser that notes the folder it is asked to open.
        var browser = AppHost.Folder();
        // The shell script writes its first argument into a file named opened beside itself, so
        // the test can read which folder it was asked to show.
        File.WriteAllText(Path.Combine(browser, "explorer.exe"), "#!/bin/sh\necho \"$1\" > \"$(dirname \"$0\")/opened\"\n");
        // Without the execute bit the script could not be started from PATH.
        File.SetUnixFileMode(Path.Combine(browser, "explorer.exe"), UnixFileMode.UserRead | UnixFileMode.UserExecute);
        var path = Environment.GetEnvironmentVariable("PATH");
        // Putting the fake folder first on PATH, with the Unix colon separator, makes it win over
        // any real program of the same name.
        Environment.SetEnvironmentVariable("PATH", browser + ":" + path);
        try
        {
            var window = AppHost.Launch(usb);
            BackupDialogVM backup = null;
            ((NavigationPage)window.Page).Pushed += (_, e) => backup ??= e.Page.BindingContext as BackupDialogVM;
            window.Dashboard().BackupToUSBCommand.Execute(null);
            var page = Assert.IsType<BackupToUSBPage>(window.CurrentPage());

            // Answer gets the picked folder and then a y, one per line.
            AppHost.Answer(pictures + "\ny\n");
            ((BackuptoUSBPageViewModel)page.BindingContext).BackupSelectedCommand.Execute(null);

            // Position 3 matches the three files a.jpg, b.png and trip/c.jpg, counting the one in
            // the subfolder.
            AppHost.Eventually(() => window.CurrentPage() is DashboardPage && backup?.CurrentPosition == 3);
            Assert.Equal("3 files out of 3 were backed up", backup.Status);
            // The backup is expected in a folder on the drive named after the picked folder.
            var copy = Path.Combine(usb, Path.GetFileName(pictures));
            Assert.Equal("content of trip/c.jpg", File.ReadAllText(Path.Combine(copy, "trip", "c.jpg")));
            Assert.Equal(3, Directory.GetFiles(copy, "*", SearchOption.AllDirectories).Length);
            AppHost.Eventually(() => File.Exists(Path.Combine(browser, "opened")));
            // The trailing newline comes from echo, so the drive's root path is what was opened.
            Assert.Equal(usb + "\n", File.ReadAllText(Path.Combine(browser, "opened")));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }

    [Fact]
    public void WithNoDriveBackupAllMediaAsksForTheUsbAndCopiesNothing()
    {
        // This path is never created, so the drive counts as unplugged.
        var window = AppHost.Launch(Path.Combine(AppHost.Temp, "unplugged"));
        AppHost.Answer("");
        new BackuptoUSBPageViewModel().BackupToDefaultFolderCommand.Execute(null);
        AppHost.Eventually(() => AppHost.Output.ToString().Contains("? BririRo: Please plug in the BririRo USB"));
        Assert.IsType<DashboardPage>(window.CurrentPage());
    }

    [Fact]
    public async Task CancelEndsTheRunAsCancelled()
    {
        var manager = new TransferManager();
        var finished = new List<TransferManager.TransferFinishedInfo>();
        // Each Progress event asks for a cancel, so the run stops after the first file and reports
        // position 1.
        manager.Progress += info => manager.CancelAsync();
        manager.Finished += finished.Add;
        await manager.ScanAndBackup([AppHost.Folder("1", "2", "3")], AppHost.Folder(), null);
        // Single also fails if Finished is raised more than once.
        Assert.Equal(TransferManager.FailedReason.Cancelled, Assert.Single(finished).FailedReson);
        Assert.Equal(1, finished[0].CurrentPosition);
    }

    [Fact]
    public async Task AMissingSourceFolderEndsAsFolderNotFound()
    {
        var manager = new TransferManager();
        var finished = new List<TransferManager.TransferFinishedInfo>();
        manager.Finished += finished.Add;
        await manager.ScanAndBackup([Path.Combine(AppHost.Temp, "no-such-folder")], AppHost.Folder(), null);
        Assert.Equal(TransferManager.FailedReason.FolderNotFound, Assert.Single(finished).FailedReson);
    }

    [Fact]
    public void TransferCopiesTheDriveIntoTheChosenFolderAndReturns()
    {
        var usb = AppHost.Folder("photos/a.jpg", "photos/2020/b.jpg", "notes.txt");
        var target = Path.Combine(AppHost.Folder(), "pc");
        var window = AppHost.Launch(usb);
        TransferDialogVM transfer = null;
        ((NavigationPage)window.Page).Pushed += (_, e) => transfer ??= e.Page.BindingContext as TransferDialogVM;
        window.Dashboard().TransferToPC.Execute(null);
        var page = Assert.IsType<TransferPage>(window.CurrentPage());
        var chooser = (TransferPageViewModel)page.BindingContext;
        // The pc folder is not created by the test, so the expected copy shows the transfer must
        // create it.
        chooser.CurrentDir = target;
        chooser.TransferCommand.Execute(null);

        AppHost.Eventually(() => transfer?.CurrentPosition == 3);
        Assert.Equal(3, transfer.TotalFile);
        // The drive's contents land under a folder named after the drive's root, keeping the
        // nested photos/2020 path.
        Assert.Equal("content of photos/2020/b.jpg", File.ReadAllText(Path.Combine(target, Path.GetFileName(usb), "photos", "2020", "b.jpg")));
        AppHost.Eventually(() => window.CurrentPage() is DashboardPage);
    }

    [Fact]
    public async Task TransferWithNoDriveSaysSoAndFinishes()
    {
        AppHost.Launch(null);
        var transfer = new TransferDialogVM(AppHost.Folder());
        var finished = false;
        transfer.Finished += () => finished = true;
        // The method is awaited directly, with no page involved, and with no drive it still raises
        // Finished.
        await transfer.StartTransfer();
        Assert.True(finished);
        Assert.Equal("Please plug in the BririRo USB", transfer.Status);
    }

    [Fact]
    public void TransferWithNoFolderIsRefused()
    {
        var window = AppHost.Launch(AppHost.Folder());
        AppHost.Answer("");
        // An empty CurrentDir is expected to show a prompt and leave the dashboard in place.
        new TransferPageViewModel { CurrentDir = "" }.TransferCommand.Execute(null);
        AppHost.Eventually(() => AppHost.Output.ToString().Contains("Please choose a folder."));
        Assert.IsType<DashboardPage>(window.CurrentPage());
    }

    [Fact]
    public void SaveKeepsTheDefaultFolderAndResetReturnsToPicturesBririRo()
    {
        AppHost.Launch(null);
        var folders = (DefaultFolderVM)new DefaultFolderPage().BindingContext;
        AppHost.Answer("/tmp/chosen\n");
        folders.FolderCommand.Execute(null);
        folders.SaveCommand.Execute(null);
        // Reload rereads the stored settings, so the new TransferPageViewModel below shows what
        // was saved rather than a cached value.
        Settings1.Default.Reload();
        Assert.Equal("/tmp/chosen", new TransferPageViewModel().CurrentDir);

        folders.ResetCommand.Execute(null);
        Settings1.Default.Reload();
        Assert.Equal(Settings1.DefaultFolderPath, folders.CurrentDir);
        // DoNotVerify returns the Pictures path even if that folder does not exist on the test
        // machine.
        Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.DoNotVerify), "BririRo"), new TransferPageViewModel().CurrentDir);
    }
}
