using System.Diagnostics;
using System.Management;
using BririRo.Helpers;
using BririRo.Resources.Strings;

namespace BririRo.Helper;

public static class DriveManager
{
    /// <summary>
    /// The BririRo drives: the ready removable drives, the volumes mounted under /Volumes on Mac
    /// Catalyst (not the links there, such as the startup disk's link to /), and the folder named by
    /// BRIRIRO_USB when it exists (the drive's stand-in on a machine without one).
    /// </summary>
    public static List<DriveInfo> GetDrives()
    {
        var drives = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable && d.IsReady).ToList();
        if (OperatingSystem.IsMacCatalyst() && Directory.Exists("/Volumes"))
            drives.AddRange(Directory.GetDirectories("/Volumes").Where(volume => new DirectoryInfo(volume).LinkTarget == null).Select(volume => new DriveInfo(volume)));
        var standIn = Environment.GetEnvironmentVariable("BRIRIRO_USB");
        if (!string.IsNullOrEmpty(standIn) && Directory.Exists(standIn))
            drives.Add(new DriveInfo(standIn));
        return drives;
    }

    public static DriveInfo GetUsbDrive() => GetDrives().FirstOrDefault() ?? throw new UsbDriveNotFoundException("No BririRo USB drive is plugged in");

    /// <summary>True when a drive is there and can be written; otherwise false, and with
    /// showMessage the user is asked to plug in the USB.</summary>
    public static bool CheckAccess(bool showMessage)
    {
        try
        {
            var probe = Path.Combine(GetUsbDrive().RootDirectory.FullName, ".bririro-access");
            File.WriteAllText(probe, "");
            File.Delete(probe);
            return true;
        }
        catch (Exception)
        {
            if (showMessage)
                _ = CommonMethods.Alert("BririRo", AppResources.PleasepluginUSB);
            return false;
        }
    }

    /// <summary>Deletes everything on the drive but the system's own entries.</summary>
    public static void Erase()
    {
        foreach (var entry in GetUsbDrive().RootDirectory.EnumerateFileSystemInfos().Where(e => !e.Attributes.HasFlag(FileAttributes.System)))
        {
            if (entry is DirectoryInfo directory)
                directory.Delete(true);
            else
                entry.Delete();
        }
    }

    /// <summary>Formats the drive as exFAT named BririRo with the system's formatter.</summary>
    public static void Format()
    {
        var root = GetUsbDrive().RootDirectory.FullName;
        var start = OperatingSystem.IsMacCatalyst()
            ? new ProcessStartInfo("diskutil", ["eraseVolume", "ExFAT", "BririRo", root])
            : new ProcessStartInfo("format", [root.TrimEnd('\\', '/'), "/FS:exFAT", "/V:BririRo", "/Q", "/Y"]);
        using var process = Process.Start(start);
        process.WaitForExit();
        if (process.ExitCode != 0)
            throw new IOException($"{start.FileName} ended with code {process.ExitCode}");
    }

    /// <summary>The USB disk's firmware revision from WMI on Windows; null elsewhere.</summary>
    public static string GetFirmwareRevision()
    {
        if (!OperatingSystem.IsWindows())
            return null;
        using var searcher = new ManagementObjectSearcher("SELECT FirmwareRevision FROM Win32_DiskDrive WHERE InterfaceType = 'USB'");
        return searcher.Get().Cast<ManagementObject>().Select(disk => disk["FirmwareRevision"]?.ToString().Trim()).FirstOrDefault();
    }
}
