using System.Configuration;

namespace BririRo.Properties
{
    /// <summary>
    /// The user's settings; Save writes them to user.config under the local application data folder.
    /// </summary>
    public sealed class Settings1 : ApplicationSettingsBase
    {
        public static Settings1 Default { get; } = (Settings1)Synchronized(new Settings1());

        // The settings file goes under the local application data folder, which a new account may not
        // have yet: DataFolder creates it before the settings are first read.
        static Settings1() => _ = Models.ApplicationParameters.DataFolder;

        /// <summary>The BririRo folder in the user's Pictures, where PC copies go unless changed.</summary>
        public static string DefaultFolderPath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.DoNotVerify), "BririRo");

        [UserScopedSetting, DefaultSettingValue("")]
        public string FacebookUserName { get => (string)this[nameof(FacebookUserName)]; set => this[nameof(FacebookUserName)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string FacebookAccessToken { get => (string)this[nameof(FacebookAccessToken)]; set => this[nameof(FacebookAccessToken)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string InstagramUserName { get => (string)this[nameof(InstagramUserName)]; set => this[nameof(InstagramUserName)] = value; }

        [UserScopedSetting, DefaultSettingValue("")]
        public string InstagramAccessToken { get => (string)this[nameof(InstagramAccessToken)]; set => this[nameof(InstagramAccessToken)] = value; }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OnLanguage { get => (bool)this[nameof(OnLanguage)]; set => this[nameof(OnLanguage)] = value; }

        [UserScopedSetting, DefaultSettingValue("en")]
        public string Language { get => (string)this[nameof(Language)]; set => this[nameof(Language)] = value; }

        /// <summary>An empty saved value reads as <see cref="DefaultFolderPath"/>.</summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string DefaultFolder
        {
            get => string.IsNullOrEmpty((string)this[nameof(DefaultFolder)]) ? DefaultFolderPath : (string)this[nameof(DefaultFolder)];
            set => this[nameof(DefaultFolder)] = value;
        }
    }
}
