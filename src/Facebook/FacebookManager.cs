/*
 * Signs the user in to Facebook and lists their uploaded photos and videos through SocialClient.
 * The access token and user name are kept in Settings1. A check with a saved token succeeds at
 * once; without one, a sign-in can start. GetMediaAsync reads both lists with that token and turns
 * each entry into a MediaResult. A rejected token is cleared by ForgetToken, so the next check
 * signs in again.
 */
using System.Globalization;
using System.Text.Json;
using BririRo.Models;
using BririRo.Properties;
using BririRo.Services;

namespace BririRo.Facebook;

public static class FacebookManager
{
    public class MediaResult : MediaItem
    {
    }

    /// <summary>True when a token is saved. Otherwise, with showLogin, a sign-in starts (and
    /// opens the main view after it, with openMainView) and the answer is false.</summary>
    public static bool CheckAuthorization(bool showLogin, bool openMainView)
    {
        if (!string.IsNullOrEmpty(Settings1.Default.FacebookAccessToken))
            return true;
        if (showLogin)
            _ = SignInAsync(openMainView);
        return false;
    }

    /// <summary>
    /// response_type=token asks for the token in the redirect; the name field of /me fills
    /// FacebookUserName beside it.
    /// </summary>
    public static Task SignInAsync(bool openMainView) => SocialClient.SignInAsync("Facebook",
        $"{ApplicationParameters.FacebookLoginUrl}?client_id={ApplicationParameters.FacebookAppId}&redirect_uri={Uri.EscapeDataString(ApplicationParameters.FacebookCallbackUrl)}&response_type=token&scope=user_photos,user_videos",
        ApplicationParameters.FacebookCallbackUrl, ApplicationParameters.FacebookGraphUrl, "name",
        (token, name) => (Settings1.Default.FacebookAccessToken, Settings1.Default.FacebookUserName) = (token, name),
        openMainView ? AppPages.BackupFacebookMainView : null);

    /// <summary>The user's uploaded photos (largest image) and videos.</summary>
    public static async Task<List<MediaResult>> GetMediaAsync()
    {
        var graph = $"{ApplicationParameters.FacebookGraphUrl}/me";
        var token = Uri.EscapeDataString(Settings1.Default.FacebookAccessToken);
        var photos = await SocialClient.GetAllAsync($"{graph}/photos?type=uploaded&fields=id,images,created_time&access_token={token}", ForgetToken);
        var videos = await SocialClient.GetAllAsync($"{graph}/videos?fields=id,source,created_time&access_token={token}", ForgetToken);
        // Each photo keeps its largest image by width times height: 720x480 (345600) wins over
        // 130x87 (11310).
        return photos.Select(photo => Media(photo, photo.GetProperty("images").EnumerateArray()
                .MaxBy(image => image.GetProperty("width").GetInt32() * image.GetProperty("height").GetInt32()).GetProperty("source"), false))
            .Concat(videos.Select(video => Media(video, video.GetProperty("source"), true))).ToList();
    }

    private static void ForgetToken() => Settings1.Default.FacebookAccessToken = "";

    private static MediaResult Media(JsonElement item, JsonElement source, bool isVideo) => new MediaResult
    {
        Id = item.GetProperty("id").GetString(),
        Url = source.GetString(),
        Time = DateTime.Parse(item.GetProperty("created_time").GetString(), CultureInfo.InvariantCulture),
        IsVideo = isVideo,
    };
}
