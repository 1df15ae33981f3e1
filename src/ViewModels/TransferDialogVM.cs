/*
 * Copies the USB drive's whole content into a target folder through TransferManager and mirrors
 * its progress in bindable properties. StartTransfer must be called first: it creates the manager,
 * subscribes to its start, progress and finish events, and raises Finished when the copy ends. It
 * also raises Finished at once when the drive is not accessible. CancelCommand has an effect only
 * after StartTransfer has created the manager.
 */
using BririRo.Helper;
using BririRo.Resources.Strings;

namespace BririRo.ViewModels;

/// <summary>Copies everything on the drive into toDir, with status and progress; Finished at the end.</summary>
public class TransferDialogVM : BaseViewModel
{
    public event Action Finished;
    private readonly string mToDir;
    private TransferManager mTransferManager;

    public TransferDialogVM(string toDir)
    {
        mToDir = toDir;
    }

    private string mStatus;
    private int mCurrentPosition, mTotalFile;
    public string Status { get => mStatus; set => Set(ref mStatus, value); }
    public int CurrentPosition { get => mCurrentPosition; set => Set(ref mCurrentPosition, value); }
    public int TotalFile { get => mTotalFile; set => Set(ref mTotalFile, value); }

    public Command CancelCommand => new Command(async () =>
    {
        if (mTransferManager != null)
            await mTransferManager.CancelAsync();
    });

    public async Task StartTransfer()
    {
        // Without drive access the status tells the user to plug the drive in, and Finished still
        // fires so listeners are not left waiting.
        if (!DriveManager.CheckAccess(false))
        {
            Status = AppResources.PleasepluginUSB;
            Finished?.Invoke();
            return;
        }
        // Creates the target folder first; this does nothing when it already exists.
        Directory.CreateDirectory(mToDir);
        mTransferManager = new TransferManager();
        mTransferManager.Start += Show;
        mTransferManager.Progress += Show;
        mTransferManager.Finished += info =>
        {
            Show(info);
            // Runs after Show, so on failure or cancel it overwrites the count text; on success
            // the count text stays.
            if (info.FailedReson == TransferManager.FailedReason.Cancelled)
                Status = AppResources.Transfer + AppResources.Cancel;
            else if (info.FailedReson != TransferManager.FailedReason.None)
                Status = info.FailedReson.ToString();
            Finished?.Invoke();
        };
        await mTransferManager.ScanAndBackup(new List<string> { DriveManager.GetUsbDrive().RootDirectory.FullName }, mToDir, null);
    }

    private void Show(TransferManager.TransferStartInfo info)
    {
        TotalFile = info.TotalFiles;
        CurrentPosition = info.CurrentPosition;
        Status = $"{info.CurrentPosition} {AppResources.filesoutof} {info.TotalFiles} {AppResources.werebackup}";
    }
}
