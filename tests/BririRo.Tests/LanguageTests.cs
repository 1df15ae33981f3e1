using System.Collections;
using System.Globalization;
using BririRo.Pages;
using BririRo.Properties;
using BririRo.Resources.Strings;
using BririRo.ViewModels;

namespace BririRo.Tests;

public class LanguageTests
{
    [Fact]
    public void TappingALanguageAppliesItAndMakesTheDashboardTheRoot()
    {
        // On the language page, 5 is German's tile.
        var window = AppHost.Launch(null, "5\n", firstRun: true);
        Assert.IsType<DashboardPage>(window.CurrentPage());
        Assert.Single(window.Page.Navigation.NavigationStack);
        Assert.Equal("Einstellungen", AppResources.Settings);
        Assert.Contains("[2] Einstellungen", AppHost.Output.ToString());
        Settings1.Default.Reload();
        Assert.Equal("de", Settings1.Default.Language);

        var languages = new LanguagePageViewModel();
        languages.LanguageSelectCommand.Execute("ja");
        Assert.True(languages.IsJapaneseChecked);
        Assert.False(languages.IsGermanChecked);
        Assert.Equal("設定", AppResources.Settings);
    }

    [Fact]
    public void EveryEnglishKeyIsInEachLanguage()
    {
        var english = AppResources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, false).Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToList();
        foreach (var code in new[] { "fr", "de", "nl", "es", "it", "ja", "pt", "ru" })
        {
            var translated = AppResources.ResourceManager.GetResourceSet(new CultureInfo(code), true, false);
            Assert.All(english, key => Assert.False(string.IsNullOrEmpty(translated.GetString(key)), $"{code} lacks {key}"));
        }
    }
}
