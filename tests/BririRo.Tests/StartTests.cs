/*
 * Checks start-up and one custom control, using the shared AppHost helper to launch the app and
 * read what it printed. The first test launches twice: a first run shows the language page, and a
 * later launch lands on the dashboard and asks for the USB drive.
 */
using BririRo.CustomControls;
using BririRo.Pages;

namespace BririRo.Tests;

public class StartTests
{
    [Fact]
    public void FirstRunShowsLanguagePageThenTheDashboard()
    {
        // Passing null as the first argument means no drive, so the dashboard that follows asks
        // for the USB.
        var window = AppHost.Launch(null, firstRun: true);
        Assert.IsType<LanguagePage>(window.CurrentPage());
        Assert.Contains("=== LanguagePage ===", AppHost.Output.ToString());

        window = AppHost.Launch(null, "q\n");
        Assert.IsType<DashboardPage>(window.CurrentPage());
        Assert.Contains("Please plug in the BririRo USB", AppHost.Output.ToString());
    }

    [Fact]
    public void CountryPickerItemShowsTheFlagAndNameSetOnIt()
    {
        AppHost.Launch(null);
        // Item content is expected to be a stack whose first child is the flag image and whose
        // second child is the name label.
        var item = new CountryPickerItem { FlagImageSource = "fr.png", CountryName = "France" };
        var children = ((StackLayout)item.Content).Children;
        Assert.Equal("fr.png", ((FileImageSource)((Image)children[0]).Source).File);
        Assert.Equal("France", ((Label)children[1]).Text);
    }
}
