using System.Text.Json;
using BririRo.Helper;
using BririRo.Helpers;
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

    public static async Task SignInAsync(bool openMainView)
    {
        try
        {
            var (token, name) = await SocialClient.SignInAsync(
                $"{ApplicationParameters.FacebookLoginUrl}?client_id={ApplicationParameters.FacebookAppId}&redirect_uri={Uri.EscapeDataString(ApplicationParameters.FacebookCallbackUrl)}&response_type=token&scope=user_photos,user_videos",
                ApplicationParameters.FacebookCallbackUrl, ApplicationParameters.FacebookGraphUrl, "name");
            Settings1.Default.FacebookAccessToken = token;
            Settings1.Default.FacebookUserName = name;
            Settings1.Default.Save();
            if (openMainView)
                await MainThread.InvokeOnMainThreadAsync(() => App.NavigationService.NavigateTo(AppPages.BackupFacebookMainView, null));
        }
        catch (Exception e)
        {
            new MyLogger().Log(e.Message);
            await CommonMethods.Alert("Facebook", e.Message);
        }
    }

    /// <summary>The user's uploaded photos (largest image) and videos. A rejected token is
    /// forgotten, so the next use signs in again.</summary>
    public static async Task<List<MediaResult>> GetMediaAsync()
    {
        var graph = $"{ApplicationParameters.FacebookGraphUrl}/me";
        var token = Uri.EscapeDataString(Settings1.Default.FacebookAccessToken);
        try
        {
            var photos = await SocialClient.GetAllAsync($"{graph}/photos?type=uploaded&fields=id,images,created_time&access_token={token}");
            var videos = await SocialClient.GetAllAsync($"{graph}/videos?fields=id,source,created_time&access_token={token}");
            return photos.Select(photo => Media(photo, photo.GetProperty("images").EnumerateArray()
                    .MaxBy(image => image.GetProperty("width").GetInt32() * image.GetProperty("height").GetInt32()).GetProperty("source"), false))
                .Concat(videos.Select(video => Media(video, video.GetProperty("source"), true))).ToList();
        }
        catch (SocialClient.ApiException)
        {
            Settings1.Default.FacebookAccessToken = "";
            Settings1.Default.Save();
            throw;
        }
    }

    private static MediaResult Media(JsonElement item, JsonElement source, bool isVideo) => new MediaResult
    {
        Id = item.GetProperty("id").GetString(),
        Url = source.GetString(),
        Time = DateTime.Parse(item.GetProperty("created_time").GetString(), System.Globalization.CultureInfo.InvariantCulture),
        IsVideo = isVideo,
    };
}
