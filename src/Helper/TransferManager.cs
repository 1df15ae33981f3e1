namespace BririRo.Helper;

/// <summary>
/// Copies the files of some folders into a target folder, each under a folder named after its
/// source folder, telling its listeners how far it got.
/// </summary>
public class TransferManager
{
    public enum FailedReason { None, Cancelled, AccessDenied, UsbNotFound, FolderNotFound, SearchFailed, Other }

    public class TransferStartInfo
    {
        public long CurrentSize { get; set; }
        public long TotalSize { get; set; }
        public int CurrentPosition { get; set; }
        public int TotalFiles { get; set; }
    }

    public class TransferProgressInfo : TransferStartInfo
    {
    }

    public class TransferFinishedInfo : TransferStartInfo
    {
        public FailedReason FailedReson { get; set; }
    }

    public event Action SearchStart;
    public event Action<FileManager.SearchResult> SearchFinished;
    /// <summary>Asked when the target drive has an Apple file system: null cancels, true formats
    /// it to exFAT first, false goes on.</summary>
    public event Func<FileManager.SearchResult, bool?> AppleFormatDetected;
    public event Action<TransferStartInfo> Start;
    public event Action<TransferProgressInfo> Progress;
    public event Action<TransferFinishedInfo> Finished;

    private CancellationTokenSource mCancel = new CancellationTokenSource();
    private Task mRun = Task.CompletedTask;

    /// <summary>Searches the folders (null extensions: every file), then copies each file to
    /// toDir/&lt;source folder name&gt;/&lt;relative path&gt;. Finished is raised once, at the end.</summary>
    public Task ScanAndBackup(List<string> from, string toDir, string[] extensions)
    {
        // A fresh source each run, so the cancel of an earlier run does not stop this one.
        mCancel = new CancellationTokenSource();
        // Run works on a pool thread, so every event is raised off the UI thread.
        return mRun = Task.Run(() => Run(from, toDir, extensions, mCancel.Token));
    }

    /// <summary>Stops the run and waits for its end.</summary>
    public async Task CancelAsync()
    {
        // Run catches the cancel itself and raises Finished, so this await ends after the
        // listeners have heard of it.
        mCancel.Cancel();
        await mRun;
    }

    private void Run(List<string> from, string toDir, string[] extensions, CancellationToken token)
    {
        var reason = FailedReason.None;
        FileManager.SearchResult found = null;
        int position = 0;
        long size = 0;
        // Reads the counters when called; before the search ends the totals are 0.
        T Info<T>() where T : TransferStartInfo, new() =>
            new T { CurrentPosition = position, CurrentSize = size, TotalFiles = found?.Count ?? 0, TotalSize = found?.TotalSize ?? 0 };
        try
        {
            // A missing target folder is taken as an unplugged drive.
            if (!Directory.Exists(toDir))
                reason = FailedReason.UsbNotFound;
            else if (!from.All(Directory.Exists))
                reason = FailedReason.FolderNotFound;
            else
            {
                SearchStart?.Invoke();
                try
                {
                    found = FileManager.Search(from, extensions, token);
                }
                catch (Exception e) when (e is not OperationCanceledException)
                {
                    reason = FailedReason.SearchFailed;
                    // The finally block still runs, so Finished reports SearchFailed.
                    return;
                }
                SearchFinished?.Invoke(found);
                // The drive holding toDir, matched by path prefix; a target on none of the listed
                // drives skips the format check.
                var drive = DriveManager.GetDrives().FirstOrDefault(d => toDir.StartsWith(d.RootDirectory.FullName));
                if (drive != null && (drive.DriveFormat.StartsWith("hfs", StringComparison.OrdinalIgnoreCase) || drive.DriveFormat.StartsWith("apfs", StringComparison.OrdinalIgnoreCase)))
                {
                    // With no listener the answer is null, and the run is cancelled.
                    var answer = AppleFormatDetected?.Invoke(found);
                    if (answer == null)
                    {
                        reason = FailedReason.Cancelled;
                        return;
                    }
                    if (answer == true)
                        DriveManager.Format();
                }
                Start?.Invoke(Info<TransferStartInfo>());
                foreach (var (folder, file) in found.Files)
                {
                    token.ThrowIfCancellationRequested();
                    // E.g. folder C:\Photos\ and file C:\Photos\2020\a.jpg go to
                    // toDir\Photos\2020\a.jpg; trimming the separator keeps the name Photos.
                    var target = Path.Combine(toDir, Path.GetFileName(Path.TrimEndingDirectorySeparator(folder)), Path.GetRelativePath(folder, file.FullName));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    // A file of the same name from an earlier run is overwritten.
                    file.CopyTo(target, true);
                    position++;
                    size += file.Length;
                    Progress?.Invoke(Info<TransferProgressInfo>());
                }
            }
        }
        catch (OperationCanceledException)
        {
            reason = FailedReason.Cancelled;
        }
        catch (UnauthorizedAccessException)
        {
            reason = FailedReason.AccessDenied;
        }
        catch (Exception e)
        {
            new MyLogger().Log(e.Message);
            reason = FailedReason.Other;
        }
        finally
        {
            // Raised on success too, with the reason None.
            var finished = Info<TransferFinishedInfo>();
            finished.FailedReson = reason;
            Finished?.Invoke(finished);
        }
    }
}
