using System.Runtime.CompilerServices;
using BririRo;
using BririRo.Properties;
using BririRo.ViewModels;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BririRo.Tests;

/// <summary>Starts the app as the Mac start does, through the host stand-in, on scripted input.</summary>
public static class AppHost
{
    public static string Temp { get; } = Directory.CreateTempSubdirectory("bririro-tests").FullName;
    public static StringWriter Output { get; private set; } = new StringWriter();

    // The app's settings, log and database go to a folder of the tests' own.
    [ModuleInitializer]
    internal static void UseOwnDataFolder()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(Temp, "data")).FullName);
        Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/bin")) + ":" + Environment.GetEnvironmentVariable("PATH"));
    }

    /// <summary>Launches the app with the stand-in drive set to usb (null: no drive) and runs its
    /// screen on the input; returns the window.</summary>
    public static Window Launch(string usb, string input = "", bool firstRun = false)
    {
        Environment.SetEnvironmentVariable("BRIRIRO_USB", usb);
        Settings1.Default.OnLanguage = !firstRun;
        Settings1.Default.Language = "en";
        Settings1.Default.Save();
        Answer(input);
        UIKit.UIApplication.Main([], null, typeof(AppDelegate));
        return Application.Current.Windows[0];
    }

    /// <summary>The next lines that questions (alerts, folder choices) get.</summary>
    public static void Answer(string input)
    {
        Console.SetIn(new StringReader(input));
        Console.SetOut(Output = new StringWriter());
    }

    public static Page CurrentPage(this Window window) => ((NavigationPage)window.Page).CurrentPage;

    public static DashboardPageViewModel Dashboard(this Window window) => (DashboardPageViewModel)window.CurrentPage().BindingContext;

    /// <summary>The social server stand-in on a free port of this machine, serving the files named.</summary>
    public static SocialServer.Server SocialServer(out string media)
    {
        media = Folder("beach.png", "dog.jpg", "sun.jpg", "party.mp4");
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        var port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new SocialServer.Server(media, port, "Ann Example");
        server.Start();
        return server;
    }

    /// <summary>A new folder under the tests' own, holding the files named (paths relative to it).</summary>
    public static string Folder(params string[] files)
    {
        var folder = Directory.CreateDirectory(Path.Combine(Temp, Guid.NewGuid().ToString("N")[..8])).FullName;
        foreach (var file in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, file)));
            File.WriteAllText(Path.Combine(folder, file), "content of " + file);
        }
        return folder;
    }

    public static void Eventually(Func<bool> condition, int seconds = 10)
    {
        for (var waited = 0; !condition(); waited += 50)
        {
            Assert.True(waited < seconds * 1000, "timed out waiting");
            Thread.Sleep(50);
        }
    }
}
