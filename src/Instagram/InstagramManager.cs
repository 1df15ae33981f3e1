using BririRo.Helper;
using BririRo.Helpers;
using BririRo.Models;
using BririRo.Properties;
using BririRo.Services;

namespace BririRo.Instagram;

public static class InstagramManager
{
    public class MediaResult : MediaItem
    {
    }

    /// <summary>True when a token is saved. Otherwise, with showLogin, a sign-in starts, which
    /// opens the main view after it, and the answer is false.</summary>
    public static bool CheckAuthorization(bool showLogin)
    {
        if (!string.IsNullOrEmpty(Settings1.Default.InstagramAccessToken))
            return true;
        if (showLogin)
            _ = SignInAsync();
        return false;
    }

    public static async Task SignInAsync()
    {
        try
        {
            var (token, name) = await SocialClient.SignInAsync(
                $"{ApplicationParameters.InstagramLoginUrl}?client_id={ApplicationParameters.InstagramAppId}&redirect_uri={Uri.EscapeDataString(ApplicationParameters.InstagramCallbackUrl)}&response_type=token&scope=user_profile,user_media",
                ApplicationParameters.InstagramCallbackUrl, ApplicationParameters.InstagramGraphUrl, "username");
            Settings1.Default.InstagramAccessToken = token;
            Settings1.Default.InstagramUserName = name;
            Settings1.Default.Save();
            await MainThread.InvokeOnMainThreadAsync(() => App.NavigationService.NavigateTo(AppPages.BackupInstagramMainView, null));
        }
        catch (Exception e)
        {
            new MyLogger().Log(e.Message);
            await CommonMethods.Alert("Instagram", e.Message);
        }
    }

    /// <summary>The user's media. A rejected token is forgotten, so the next use signs in again.</summary>
    public static async Task<List<MediaResult>> GetMediaAsync()
    {
        try
        {
            var media = await SocialClient.GetAllAsync($"{ApplicationParameters.InstagramGraphUrl}/me/media?fields=id,media_type,media_url,timestamp&access_token={Uri.EscapeDataString(Settings1.Default.InstagramAccessToken)}");
            return media.Select(item => new MediaResult
            {
                Id = item.GetProperty("id").GetString(),
                Url = item.GetProperty("media_url").GetString(),
                Time = DateTime.Parse(item.GetProperty("timestamp").GetString(), System.Globalization.CultureInfo.InvariantCulture),
                IsVideo = item.GetProperty("media_type").GetString() == "VIDEO",
            }).ToList();
        }
        catch (SocialClient.ApiException)
        {
            Settings1.Default.InstagramAccessToken = "";
            Settings1.Default.Save();
            throw;
        }
    }
}
