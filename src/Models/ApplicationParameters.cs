/*
 * Holds the app's data folder, its database connection string, its help and support addresses, and
 * the Facebook and Instagram app ids, callbacks and servers.
 */
namespace BririRo.Models;

/// <summary>
/// Where the app keeps its data and which addresses it talks to. BRIRIRO_FACEBOOK_URL and
/// BRIRIRO_INSTAGRAM_URL point the social addresses at another server (a stand-in on this machine).
/// </summary>
public static class ApplicationParameters
{
    /// <summary>
    /// The folder is created at the first read of this class and keeps its path after that.
    /// </summary>
    public static string DataFolder { get; } = Directory.CreateDirectory(
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BririRo")).FullName;

    public static string DatabaseConnectionString => $"Data Source={Path.Combine(DataFolder, "BririRo.db")}";

    public const string PrivacyPolicyUrl = "https://www.backup.example/privacy-policy";
    public const string ChatUrl = "https://download.vendor.example/chatintegration.htm";
    public const string FAQUrl = "https://www.backup.example/faq";
    public const string GetHelpUrl = "https://www.backup.example/help";
    public const string HowtoVideosUrl = "https://www.backup.example/how-to-videos";
    public const string SupportEmail = "support@backup.example";

    public const string FacebookAppId = "bririro-desktop";
    public const string FacebookCallbackUrl = "bririro://facebook-auth";
    /// <summary>
    /// The variable is read on every access. A trailing '/' is trimmed so the paths appended after
    /// it get no double slash.
    /// </summary>
    static string FacebookServer => Environment.GetEnvironmentVariable("BRIRIRO_FACEBOOK_URL")?.TrimEnd('/');
    public static string FacebookGraphUrl => FacebookServer ?? "https://graph.facebook.com";
    /// <summary>
    /// The dialog path is added to an overriding server too, so that server must serve
    /// /dialog/oauth.
    /// </summary>
    public static string FacebookLoginUrl => (FacebookServer ?? "https://www.facebook.com") + "/dialog/oauth";

    public const string InstagramAppId = "bririro-desktop";
    public const string InstagramCallbackUrl = "bririro://instagram-auth";
    static string InstagramServer => Environment.GetEnvironmentVariable("BRIRIRO_INSTAGRAM_URL")?.TrimEnd('/');
    public static string InstagramGraphUrl => InstagramServer ?? "https://graph.instagram.com";
    /// <summary>
    /// As with Facebook, the override takes /oauth/authorize.
    /// </summary>
    public static string InstagramLoginUrl => (InstagramServer ?? "https://api.instagram.com") + "/oauth/authorize";
}
