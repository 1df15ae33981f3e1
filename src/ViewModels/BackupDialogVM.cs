/*
 * Runs a USB backup behind a progress dialog. StartBackup first checks access: on Mac Catalyst
 * that means a non-empty drive list from the dashboard view model, elsewhere
 * DriveManager.CheckAccess. It then cancels and detaches any earlier TransferManager, wires a new
 * one and awaits ScanAndBackup from the source list into the target folder. The manager's Start,
 * Progress and Finished callbacks copy counts and sizes into bindable properties and set Status.
 * Finished also queues a result alert and raises this class's Finished event. CancelCommand closes
 * the dialog directly when no transfer exists, and otherwise cancels the running one.
 */
using BririRo.Helper;
using BririRo.Resources.Strings;
using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Maui.ApplicationModel;
using System.Diagnostics;
using static BririRo.Helper.TransferManager;

namespace BririRo.ViewModels;

public class BackupDialogVM : BaseViewModel
{
    /// <summary>
    /// Tells the dialog to close. CancelCommand raises it when no manager exists, and
    /// MTransferManager_Finished raises it at its end for every outcome.
    /// </summary>
    public event Action Finished;
    /// <summary>
    /// Asked for a yes/no/null answer when the manager reports an Apple format. Without a handler,
    /// the answer is false.
    /// </summary>
    public event Func<bool?> AppleFormatDetected;
    private List<string> mFrom;
    public string mToDir;
    private MyLogger logger = new MyLogger();
    /// <summary>
    /// Null until StartBackup passes its access check. Replaced on every later start and set back
    /// to null by OnDisposeInternal. CancelCommand uses the null check to choose between closing
    /// and cancelling.
    /// </summary>
    private TransferManager mTransferManager;
    /// <summary>
    /// Used only on Mac Catalyst, for its drive list.
    /// </summary>
    private DashboardPageViewModel dashboardPageViewModel = new DashboardPageViewModel();
    string toFolder = string.Empty;
    /// <summary>
    /// Kept across calls and returned by StartBackup.
    /// </summary>
    bool result = false;
    string win_dir_name;
    string mac_dir_name;

    public BackupDialogVM(List<string> from, string toDir)
    {
        mFrom = from;
        mToDir = toDir;
    }

    private long mcurrentsize = 0;

    /// <summary>
    /// Like the other bound properties below, the setter raises PropertyChanged only when the value
    /// actually changes.
    /// </summary>
    public long CurrentSize
    {
        get { return mcurrentsize; }
        set
        {
            if (mcurrentsize != value)
            {
                mcurrentsize = value;
                OnPropertyChanged(nameof(CurrentSize));
            }
        }
    }

    private long mtotalSize = 0;
    public long TotalSize
    {
        get { return mtotalSize; }
        set
        {
            if (mtotalSize != value)
            {
                mtotalSize = value;
                OnPropertyChanged(nameof(TotalSize));
            }
        }
    }

    private string mstatus;

    public string Status
    {
        get { return mstatus; }
        set
        {
            if (mstatus != value)
            {
                mstatus = value;
                OnPropertyChanged(nameof(Status));
            }
        }
    }

    private int mCurrentPosition;
    public int CurrentPosition
    {
        get { return mCurrentPosition; }
        set
        {
            if (mCurrentPosition != value)
            {
                mCurrentPosition = value;
                OnPropertyChanged(nameof(CurrentPosition));
            }
        }
    }
   
    private int mTotalFile;
    public int TotalFile
    {
        get { return mTotalFile; }
        set
        {
            if (mTotalFile != value)
            {
                mTotalFile = value;
                OnPropertyChanged(nameof(TotalFile));
            }
        }
    }

    /// <summary>
    /// Each read builds a new Command instance.
    /// </summary>
    public Command CancelCommand
    {
        get
        {
            return new Command(async () =>
            {
                if (mTransferManager == null)
                {
                    Finished?.Invoke();
                    return;
                }
                else
                {
                    // If the manager later reports Cancelled, MTransferManager_Finished replaces
                    // this text.
                    Status = "Cancelling";
                    await mTransferManager.CancelAsync();
                }
            });
        }
    }

    /// <summary>
    /// Returns result after ScanAndBackup has been awaited. Any exception from the check or the
    /// backup is logged and returns false.
    /// </summary>
    public async Task<bool> StartBackup()
    {
        try
        {
            if (OperatingSystem.IsMacCatalyst())
            {
                var d = dashboardPageViewModel.driveInfos();
                // A null or empty drive list skips the backup entirely. result is not reset in
                // that case.
                if(d != null && d.Count > 0)
                {
                    result = true;

                    if (result)
                    {
                        // The old manager is cancelled first and then has all six handlers
                        // removed, so its events no longer reach this instance.
                        if (mTransferManager != null)
                        {
                            await mTransferManager.CancelAsync();
                            mTransferManager.Start -= MTransferManager_Start;
                            mTransferManager.Progress -= MTransferManager_Progress;
                            mTransferManager.Finished -= MTransferManager_Finished;
                            mTransferManager.AppleFormatDetected -= MTransferManager_AppleFormatDetected;
                            mTransferManager.SearchStart -= MTransferManager_SearchStart;
                            mTransferManager.SearchFinished -= MTransferManager_SearchFinished;
                        }

                        mTransferManager = new TransferManager();
                        mTransferManager.Start += MTransferManager_Start;
                        mTransferManager.Progress += MTransferManager_Progress;
                        mTransferManager.Finished += MTransferManager_Finished;
                        mTransferManager.AppleFormatDetected += MTransferManager_AppleFormatDetected;
                        mTransferManager.SearchStart += MTransferManager_SearchStart;
                        mTransferManager.SearchFinished += MTransferManager_SearchFinished;
                        await mTransferManager.ScanAndBackup(mFrom, mToDir, null);
                    }
                }
            }
            else
            {
                // Unlike the Mac branch, this branch neither subscribes nor removes an
                // AppleFormatDetected handler.
                result = DriveManager.CheckAccess(true);

                if (result)
                {
                    if (mTransferManager != null)
                    {
                        await mTransferManager.CancelAsync();
                         mTransferManager.Start -= MTransferManager_Start;
                        mTransferManager.Progress -= MTransferManager_Progress;
                        mTransferManager.Finished -= MTransferManager_Finished;
                        mTransferManager.SearchStart -= MTransferManager_SearchStart;
                         mTransferManager.SearchFinished -= MTransferManager_SearchFinished;
                    }

                    mTransferManager = new TransferManager();
                    mTransferManager.Start += MTransferManager_Start;
                    mTransferManager.Progress += MTransferManager_Progress;
                    mTransferManager.Finished += MTransferManager_Finished;
                    mTransferManager.SearchStart += MTransferManager_SearchStart;
                    mTransferManager.SearchFinished += MTransferManager_SearchFinished;
                    await mTransferManager.ScanAndBackup(mFrom, mToDir, null);
                }
            }
            
            return result;
        }
        catch (Exception e)
        {
            logger.Log(e.Message);
            return false;     
        }
    }

    /// <summary>
    /// Search start and finish need no reaction here.
    /// </summary>
    private void MTransferManager_SearchFinished(FileManager.SearchResult obj)
    {
    }

    private void MTransferManager_SearchStart()
    {
    }

    /// <summary>
    /// Passes the dialog's answer through unchanged, including null.
    /// </summary>
    private bool? MTransferManager_AppleFormatDetected(FileManager.SearchResult arg)
    {
        if (AppleFormatDetected != null)
            return AppleFormatDetected();
        else
            return false;
    }

    /// <summary>
    /// Queues the final figures onto the main thread, then chooses a status or alert by
    /// FailedReson, then raises Finished. The alerts are only queued and not awaited, so Finished
    /// fires without waiting for the user.
    /// </summary>
    public void MTransferManager_Finished(TransferManager.TransferFinishedInfo obj)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            CurrentSize = obj.CurrentSize;
            TotalFile = obj.TotalFiles;
            TotalSize = obj.TotalSize;
            CurrentPosition = obj.CurrentPosition;
        });

        switch (obj.FailedReson)
        {
            case TransferManager.FailedReason.Cancelled:
                // Joins two resource strings with no separator between them.
                Status = AppResources.Transfer + AppResources.Cancel;
                break;
            case TransferManager.FailedReason.None:
                // A success alert needs both a non-zero CurrentSize and a non-zero TotalFile. For
                // example, 0 bytes with 5 files falls to the "no files were found" alert.
                if (CurrentSize != 0 && TotalFile != 0)
                {
                    MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        // DisplayAlert returns true when the accept button, ViewFolder, is
                        // pressed.
                        if (await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(AppResources.BackupyourphotosandvideostoUSB, AppResources.filesweresuccessfullybackuptoyourUSB, AppResources.ViewFolder, AppResources.Close))
                        {
                            if (OperatingSystem.IsMacCatalyst())
                            {
                                // "open -R" reveals the target path in Finder. The path is wrapped
                                // in quotes so spaces survive.
                                var proc1 = new ProcessStartInfo
                                {
                                    UseShellExecute = false,
                                    FileName = "open",
                                    Arguments = "-R \"" + mToDir + "\"",
                                    CreateNoWindow = true,
                                };
                                Process.Start(proc1);
                            }
                            else
                            {
                                // Opens the target folder in the system's file browser.
                                if (DriveManager.CheckAccess(true))
                                    Process.Start("explorer.exe", [mToDir])?.Dispose();
                            }
                        }
                    });
                }
                else
                {
                    MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(AppResources.BackupyourphotosandvideostoUSB, AppResources.Nofileswerefound, AppResources.Close);
                    });
                }
                break;
            // These reasons show nothing and go straight to raising Finished.
            case TransferManager.FailedReason.AccessDenied:
                break;
            case TransferManager.FailedReason.UsbNotFound:
                break;
            case TransferManager.FailedReason.FolderNotFound:
                break;
            case TransferManager.FailedReason.SearchFailed:
                break;
            case TransferManager.FailedReason.Other:
                break;
            default:
                break;
        }
        Finished?.Invoke();
    }

    /// <summary>
    /// Sets the properties on the calling thread, unlike Start and Finished, which queue to the
    /// main thread. UpdateSliderProgress is started without being awaited.
    /// </summary>
    private void MTransferManager_Progress(TransferManager.TransferProgressInfo obj)
    {
        CurrentSize = obj.CurrentSize;
        TotalFile = obj.TotalFiles;
        TotalSize = obj.TotalSize;
        CurrentPosition = obj.CurrentPosition;
        Status = $"{obj.CurrentPosition} {AppResources.filesoutof} {obj.TotalFiles} {AppResources.werebackup}";
        UpdateSliderProgress();
    }

    /// <summary>
    /// Every 100 ms, re-raises the position and total notifications on the main thread until
    /// CurrentPosition reaches TotalFile. With 3 of 10 files it keeps looping until a progress
    /// update reports 10. With a total of 0 it never loops. Each Progress event starts another such
    /// loop.
    /// </summary>
    private async Task UpdateSliderProgress()
    {
        while (CurrentPosition < TotalFile)
        {
            await Task.Delay(100);
            MainThread.BeginInvokeOnMainThread(() =>
            {
                OnPropertyChanged(nameof(CurrentPosition));
                OnPropertyChanged(nameof(TotalFile));
            });
        }
    }

    /// <summary>
    /// The counts are set through the main thread, while Status is set directly from the event's
    /// own values.
    /// </summary>
    private void MTransferManager_Start(TransferManager.TransferStartInfo obj)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            CurrentSize = obj.CurrentSize;
            TotalFile = obj.TotalFiles;
            TotalSize = obj.TotalSize;
            CurrentPosition = obj.CurrentPosition;
        });
        Status = $"{obj.CurrentPosition} {AppResources.filesoutof} {obj.TotalFiles} {AppResources.werebackup}";
    }

    /// <summary>
    /// Declared async void, so disposal returns before cancellation completes. Handlers are removed
    /// only after CancelAsync finishes.
    /// </summary>
    protected override async void OnDisposeInternal()
    {
        if(mTransferManager != null)
        {
            await mTransferManager.CancelAsync();
            mTransferManager.Start -= MTransferManager_Start;
            mTransferManager.Progress -= MTransferManager_Progress;
            mTransferManager.Finished -= MTransferManager_Finished;
            mTransferManager.AppleFormatDetected -= MTransferManager_AppleFormatDetected;
            mTransferManager.SearchStart -= MTransferManager_SearchStart;
            mTransferManager.SearchFinished -= MTransferManager_SearchFinished;
            mTransferManager = null;
        }
    }
}
