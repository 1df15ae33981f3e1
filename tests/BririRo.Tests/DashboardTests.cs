using System.Diagnostics;
using BririRo.Handler;
using BririRo.Services;
using Microsoft.Data.Sqlite;

namespace BririRo.Tests;

public class DashboardTests
{
    [Fact]
    public void TabsSwitchThePanelsAndMarkTheSelectedTab()
    {
        var dashboard = AppHost.Launch(AppHost.Folder()).Dashboard();
        Assert.True(dashboard.IsMainPanelVisible);
        dashboard.SettingCommand.Execute(null);
        Assert.True(dashboard.IsSettingPanelVisible);
        Assert.False(dashboard.IsMainPanelVisible);
        Assert.Equal(Colors.Transparent, dashboard.IsMainButtonClicked);
        Assert.NotEqual(Colors.Transparent, dashboard.IsSettingButtonClicked);
        dashboard.AboutCommand.Execute(null);
        Assert.True(dashboard.IsAboutPanelVisible);
        Assert.False(dashboard.IsSettingPanelVisible);
        dashboard.EailSupportCommand.Execute(null);
        Assert.True(dashboard.IsEmailSupportPanelVisible);
        Assert.NotEqual(Colors.Transparent, dashboard.IsEmailButtonClicked);
    }

    [Fact]
    public void TheUsbWatchFollowsUnpluggingAndPlugging()
    {
        var usb = AppHost.Folder();
        var dashboard = AppHost.Launch(usb).Dashboard();
        Assert.True(DataStore.Instance.IsUSBRecognized);
        Assert.Equal(usb, DataStore.Instance.GetStorageDevices[0].Name);
        Assert.NotNull(dashboard.FileSystemlbl);
        Assert.EndsWith("GB", dashboard.DeviceAvailablelbl);

        Directory.Delete(usb);
        AppHost.Eventually(() => dashboard.IsVisibleUSBNotRecoginze, 5);
        Assert.True(DataStore.Instance.IsUSBInterrupted);
        Assert.False(DataStore.Instance.IsUSBRecognized);
        Assert.False(dashboard.IsMainPanelVisible);
        Assert.Null(dashboard.FileSystemlbl);

        Directory.CreateDirectory(usb);
        AppHost.Eventually(() => dashboard.IsMainPanelVisible, 5);
        Assert.False(DataStore.Instance.IsUSBInterrupted);
        Assert.Equal("usbconnected.png", dashboard.CheckUSB);
    }

    [Fact]
    public void EmailSupportRefusesAnEmptyFieldThenComposesTheMessage()
    {
        var dashboard = AppHost.Launch(null).Dashboard();
        dashboard.Name = "Ann";
        dashboard.Email = "ann@example.com";
        dashboard.Subject = "Hello";
        AppHost.Answer("");
        dashboard.EmailSendCommand.Execute(null);
        AppHost.Eventually(() => AppHost.Output.ToString().Contains("Please fill in every field."));

        dashboard.Body = "My drive";
        dashboard.EmailSendCommand.Execute(null);
        AppHost.Eventually(() => AppHost.Output.ToString().Contains("Email: to support@backup.example"));
        Assert.Contains("Subject: Hello\nMy drive", AppHost.Output.ToString());
        Assert.Contains("Ann <ann@example.com>", AppHost.Output.ToString());
        Assert.Null(dashboard.Name);
    }

    [Fact]
    public void EraseAsksFirstAndDeletesEverythingOnYes()
    {
        var usb = AppHost.Folder("a.jpg", "d/b.jpg");
        var dashboard = AppHost.Launch(usb).Dashboard();
        AppHost.Answer("n\n");
        dashboard.EraseDeviceCommand.Execute(null);
        AppHost.Eventually(() => AppHost.Output.ToString().Contains("Delete everything on the BririRo USB?"));
        Assert.True(File.Exists(Path.Combine(usb, "d", "b.jpg")));

        AppHost.Answer("y\n\n");
        dashboard.EraseDeviceCommand.Execute(null);
        AppHost.Eventually(() => AppHost.Output.ToString().Contains("Everything on the BririRo USB was deleted."));
        Assert.Empty(Directory.GetFileSystemEntries(usb));
    }

    [Fact]
    public void FormatEmptiesTheDriveThroughTheSystemFormatter()
    {
        var usb = AppHost.Folder("a.jpg", "d/b.jpg");
        var dashboard = AppHost.Launch(usb).Dashboard();
        AppHost.Answer("y\n\n");
        dashboard.FormatBririRoCommand.Execute(null);
        AppHost.Eventually(() => AppHost.Output.ToString().Contains("The BririRo USB was formatted."));
        Assert.Empty(Directory.GetFileSystemEntries(usb));
    }

    [Fact]
    public void TheStartedFlagIsStoredInAFreshDatabase()
    {
        var connectionString = $"Data Source={Path.Combine(AppHost.Folder(), "fresh.db")}";
        DatabaseService.UpdateMcmdStartedFlag("Y", connectionString);
        Assert.Equal(1, DatabaseService.UpdateMcmdStartedFlag("N", connectionString));
        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        using var query = connection.CreateCommand();
        query.CommandText = "SELECT group_concat(StartedFlag) FROM McmdStatus";
        Assert.Equal("N", query.ExecuteScalar());
    }

    [Fact]
    public void KillProcessEndsTheAppsProcessesOfThatNameAndNoOthers()
    {
        var program = Path.Combine(AppHost.Folder(), "bririrosleeper");
        File.Copy("/bin/sleep", program);
        File.SetUnixFileMode(program, UnixFileMode.UserRead | UnixFileMode.UserExecute);
        // A shell that starts the program in the background, tells its id and waits for it or ends.
        Process Shell(string then, out Process started)
        {
            var shell = Process.Start(new ProcessStartInfo("/bin/sh", ["-c", program + " 60 >/dev/null 2>&1 & echo $!; " + then]) { RedirectStandardOutput = true });
            started = Process.GetProcessById(int.Parse(shell.StandardOutput.ReadLine()));
            return shell;
        }
        using var first = Process.Start(program, "60");
        // Started through a shell of this app, as a batch file starts its script.
        using var batch = Shell("wait", out var throughBatch);
        // Started by a shell that has ended, so it belongs to the machine and not to this app.
        Shell("", out var other).WaitForExit();

        ProcessSupport.KillProcess("bririrosleeper");
        Assert.True(first.WaitForExit(5000));
        Assert.True(throughBatch.WaitForExit(5000));
        Assert.False(other.WaitForExit(500));
        // Nor ended and left unreaped by the machine.
        Assert.DoesNotContain(") Z ", File.ReadAllText($"/proc/{other.Id}/stat"));
        other.Kill();
    }
}
