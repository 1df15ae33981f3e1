/*
 * Backs up a social account's media to one of three places. Each transfer command works out a
 * target folder and hands it to Save. Save downloads the chosen media, or the whole account when
 * none was chosen, then tells the user the count or the error. The Facebook and Instagram classes
 * only supply the folder name and how to fetch all media.
 */
using BririRo.Facebook;
using BririRo.Helper;
using BririRo.Helpers;
using BririRo.Instagram;
using BririRo.Models;
using BririRo.Properties;
using BririRo.Resources.Strings;
using BririRo.Services;

namespace BririRo.ViewModels;

/// <summary>
/// Saves a social account's media (the given ones; null: all of them) to the USB
/// (&lt;drive&gt;/&lt;folder&gt;), to the BririRo PC folder (&lt;default folder&gt;/&lt;folder&gt;) or to
/// a folder the user picks, then tells how many were saved.
/// </summary>
public class BackupSocialDestVM : BaseViewModel
{
    private readonly IEnumerable<MediaItem> mMedia;
    private readonly string mFolderName;
    /// <summary>
    /// Called only when mMedia is null, and again at each save, so every save fetches the account
    /// anew.
    /// </summary>
    private readonly Func<Task<IEnumerable<MediaItem>>> mGetAllMedia;

    public BackupSocialDestVM(IEnumerable<MediaItem> media, string folderName, Func<Task<IEnumerable<MediaItem>>> getAllMedia)
    {
        mMedia = media;
        mFolderName = folderName;
        mGetAllMedia = getAllMedia;
    }

    /// <summary>
    /// Each read of a command property makes a new Command.
    /// </summary>
    public Command GoBackCommand => new Command(() => App.NavigationService.NavigateToRoot());

    public Command TransferToUSBCommand => new Command(async () =>
    {
        // CheckAccess writes and deletes a probe file on the drive, and it asks the user to plug
        // in the USB when that fails.
        if (DriveManager.CheckAccess(true))
            await Save(Path.Combine(DriveManager.GetUsbDrive().RootDirectory.FullName, mFolderName));
    });

    public Command TransferBririRoPCFolderCommand => new Command(async () => await Save(Path.Combine(Settings1.Default.DefaultFolder, mFolderName)));

    public Command TransferToSelectedFolderCommand => new Command(async () =>
    {
        var folder = await CommonMethods.PickFolder();
        // A cancelled pick gives null and saves nothing.
        if (folder != null)
            await Save(folder);
    });

    private async Task Save(string folder)
    {
        try
        {
            // An error stops the loop, but the files saved before it stay in the folder; the error
            // is logged and shown instead of the count.
            var count = await SocialClient.DownloadAsync(mMedia ?? await mGetAllMedia(), folder);
            await CommonMethods.Alert(mFolderName, string.Format(AppResources.FilesSaved, count, folder));
        }
        catch (Exception e)
        {
            new MyLogger().Log(e.Message);
            await CommonMethods.Alert(mFolderName, e.Message);
        }
    }
}

/// <summary>
/// The async lambda turns the Task of a list into a Task of IEnumerable&lt;MediaItem&gt;, which the
/// base constructor needs.
/// </summary>
public class BackupFacebookDestVM(FacebookManager.MediaResult[] media)
    : BackupSocialDestVM(media, "Facebook", async () => await FacebookManager.GetMediaAsync());

public class BackupInstagramDestVM(InstagramManager.MediaResult[] media)
    : BackupSocialDestVM(media, "Instagram", async () => await InstagramManager.GetMediaAsync());
