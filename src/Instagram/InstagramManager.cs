/*
 * Signs the user in to Instagram and lists their media through SocialClient, keeping the token and
 * user name in Settings1. A saved token passes the check at once; otherwise a sign-in can start,
 * and it always opens the Instagram main view afterwards. GetMediaAsync reads every page of
 * /me/media and turns each entry into a MediaResult.
 */
using System.Globalization;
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
        // The sign-in is not awaited, so false is returned while the user is still signing in.
        if (showLogin)
            _ = SocialClient.SignInAsync("Instagram",
                $"{ApplicationParameters.InstagramLoginUrl}?client_id={ApplicationParameters.InstagramAppId}&redirect_uri={Uri.EscapeDataString(ApplicationParameters.InstagramCallbackUrl)}&response_type=token&scope=user_profile,user_media",
                ApplicationParameters.InstagramCallbackUrl, ApplicationParameters.InstagramGraphUrl, "username",
                (token, name) => (Settings1.Default.InstagramAccessToken, Settings1.Default.InstagramUserName) = (token, name),
                AppPages.BackupInstagramMainView);
        return false;
    }

    /// <summary>The user's photos and videos.</summary>
    public static async Task<List<MediaResult>> GetMediaAsync()
    {
        var media = await SocialClient.GetAllAsync(
            $"{ApplicationParameters.InstagramGraphUrl}/me/media?fields=id,media_type,media_url,timestamp&access_token={Uri.EscapeDataString(Settings1.Default.InstagramAccessToken)}",
            () => Settings1.Default.InstagramAccessToken = "");
        return media.Select(item => new MediaResult
        {
            Id = item.GetProperty("id").GetString(),
            Url = item.GetProperty("media_url").GetString(),
            Time = DateTime.Parse(item.GetProperty("timestamp").GetString(), CultureInfo.InvariantCulture),
            IsVideo = item.GetProperty("media_type").GetString() == "VIDEO",
        }).ToList();
    }
}
