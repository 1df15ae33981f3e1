using System.Text.Json;
using BririRo.Helper;
using BririRo.Helpers;
using BririRo.Models;
using BririRo.Properties;
using Microsoft.Maui.Authentication;

namespace BririRo.Services;

/// <summary>What the Facebook and Instagram managers share: the sign-in, the Graph calls with
/// their paging and errors, and the download of media.</summary>
public static class SocialClient
{
    private static readonly HttpClient Http = new HttpClient();

    /// <summary>An error answer of the API, with its message.</summary>
    public class ApiException(string message) : Exception(message);

    /// <summary>Signs in with the web authenticator, then saves the access token and the user's
    /// name read from the field of /me, and opens the main view when one is given. A failure is
    /// told to the user.</summary>
    public static async Task SignInAsync(string service, string authorizeUrl, string callbackUrl, string graphUrl, string nameField, Action<string, string> save, AppPages? mainView)
    {
        try
        {
            var result = await WebAuthenticator.Default.AuthenticateAsync(new Uri(authorizeUrl), new Uri(callbackUrl));
            var me = await GetAsync($"{graphUrl}/me?fields={nameField}&access_token={Uri.EscapeDataString(result.AccessToken)}");
            save(result.AccessToken, me.GetProperty(nameField).GetString());
            Settings1.Default.Save();
            if (mainView != null)
                await MainThread.InvokeOnMainThreadAsync(() => App.NavigationService.NavigateTo(mainView.Value, null));
        }
        catch (Exception e)
        {
            new MyLogger().Log(e.Message);
            await CommonMethods.Alert(service, e.Message);
        }
    }

    public static async Task<JsonElement> GetAsync(string url)
    {
        using var response = await Http.GetAsync(url);
        var json = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
        if (json.TryGetProperty("error", out var error))
            throw new ApiException(error.GetProperty("message").GetString());
        response.EnsureSuccessStatusCode();
        return json;
    }

    /// <summary>Every item of a list, following its paging. When the API rejects the token,
    /// forgetToken clears it, so the next use signs in again.</summary>
    public static async Task<List<JsonElement>> GetAllAsync(string url, Action forgetToken)
    {
        var items = new List<JsonElement>();
        try
        {
            while (url != null)
            {
                var page = await GetAsync(url);
                items.AddRange(page.GetProperty("data").EnumerateArray());
                url = page.TryGetProperty("paging", out var paging) && paging.TryGetProperty("next", out var next) ? next.GetString() : null;
            }
        }
        catch (ApiException)
        {
            forgetToken();
            Settings1.Default.Save();
            throw;
        }
        return items;
    }

    /// <summary>Saves each item in the folder as &lt;id&gt;&lt;extension&gt;; returns how many were saved.</summary>
    public static async Task<int> DownloadAsync(IEnumerable<MediaItem> media, string folder)
    {
        Directory.CreateDirectory(folder);
        var count = 0;
        foreach (var item in media)
        {
            var extension = Path.GetExtension(new Uri(item.Url).AbsolutePath);
            if (string.IsNullOrEmpty(extension))
                extension = item.IsVideo ? ".mp4" : ".jpg";
            await File.WriteAllBytesAsync(Path.Combine(folder, item.Id + extension), await Http.GetByteArrayAsync(item.Url));
            count++;
        }
        return count;
    }
}
