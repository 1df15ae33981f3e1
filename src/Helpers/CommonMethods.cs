using System.Globalization;
using BririRo.Properties;
using BririRo.Resources.Strings;
using CommunityToolkit.Maui.Storage;

namespace BririRo.Helpers;

public class CommonMethods
{
    /// <summary>The AppResources text of that key in the current language.</summary>
    public static string GetTranslation(string key) => AppResources.ResourceManager.GetString(key, AppResources.Culture) ?? key;

    public string GetResourceObjectStringValue(string key) => GetTranslation(key);

    /// <summary>Applies a language (en, fr, de ...) to the app's texts and keeps it for the next start.</summary>
    public static void ApplyLanguage(string code)
    {
        var culture = new CultureInfo(code);
        AppResources.Culture = culture;
        CultureInfo.CurrentUICulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        Settings1.Default.Language = code;
        Settings1.Default.Save();
    }

    /// <summary>Lets the user pick a folder; null when none was picked.</summary>
    public static async Task<string> PickFolder()
    {
        var result = await FolderPicker.Default.PickAsync(CancellationToken.None);
        return result.IsSuccessful ? result.Folder.Path : null;
    }

    public static Task Alert(string title, string message) =>
        MainThread.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(title, message, AppResources.Close));

    public static Task<bool> Ask(string title, string message) =>
        MainThread.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(title, message, AppResources.Yes, AppResources.No));
}
