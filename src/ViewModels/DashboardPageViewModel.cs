/*
 * One selected tab, held in mTab, decides which panel shows and which tab button is highlighted;
 * the main tab also depends on whether a drive is present. A dispatcher timer calls UpdateUsb,
 * which takes the first drive from DriveManager, publishes its state to DataStore and refreshes
 * the drive labels. Commands either open other pages through App.NavigationService, open help
 * links, or run drive actions. Those drive actions first pass DriveManager.CheckAccess and, when
 * destructive, a yes/no question.
 */
using System.Diagnostics;
using BririRo.Facebook;
using BririRo.Handler;
using BririRo.Helper;
using BririRo.Helpers;
using BririRo.Instagram;
using BririRo.Models;
using BririRo.Properties;
using BririRo.Resources.Strings;
using BririRo.Services;
using BririRo.Windows;
using CommunityToolkit.Maui.Views;

namespace BririRo.ViewModels;

/// <summary>
/// The dashboard: four tabs with their panels, a USB watch that runs about once a second, and the
/// commands of the main, settings and email panels.
/// </summary>
public class DashboardPageViewModel : BaseViewModel
{
    public enum Tab { Main, Setting, About, EailSupport }

    /// <summary>The languages of the settings list, by their own name.</summary>
    public static readonly Dictionary<string, string> Languages = new Dictionary<string, string>
    {
        ["English"] = "en", ["Français"] = "fr", ["Deutsch"] = "de", ["Nederlands"] = "nl", ["Español"] = "es",
        ["Italiano"] = "it", ["日本語"] = "ja", ["Português"] = "pt", ["Русский"] = "ru",
    };

    /// <summary>
    /// Colour of the selected tab's button; TabColor gives the other buttons a transparent one.
    /// </summary>
    static readonly Color SelectedTabColor = Color.FromArgb("#2D92DB");

    private Tab mTab = Tab.Main;
    /// <summary>
    /// Whether the last UpdateUsb found a drive; only a change of it raises the icon and main-panel
    /// notifications.
    /// </summary>
    private bool mUsbPresent;

    public DashboardPageViewModel()
    {
        // A saved code that is not among the Languages values gives a default pair, whose Key is
        // null, so the label stays empty.
        LanguageName = Languages.FirstOrDefault(l => l.Value == Settings1.Default.Language).Key;
        IsAppVersionlbl = typeof(DashboardPageViewModel).Assembly.GetName().Version?.ToString(3);
        IsYearlbl = $"© {DateTime.Now.Year} BririRo";
        // Reads the drive once before the timer starts, so the first render already reflects it.
        UpdateUsb();
        // Returning true keeps the timer repeating; when there is no current Application no timer
        // starts and the drive is read only by the call above.
        Application.Current?.Dispatcher.StartTimer(TimeSpan.FromSeconds(1), () =>
        {
            UpdateUsb();
            return true;
        });
    }

    /// <summary>
    /// Every button colour and panel flag is derived from mTab, so SelectTab has to raise all of
    /// them when the tab changes.
    /// </summary>
    public Color IsMainButtonClicked => TabColor(Tab.Main);
    public Color IsSettingButtonClicked => TabColor(Tab.Setting);
    public Color IsAboutButtonClicked => TabColor(Tab.About);
    public Color IsEmailButtonClicked => TabColor(Tab.EailSupport);
    public Color IsPrivacyPolicyButtonClicked => Colors.Transparent;
    /// <summary>
    /// On the main tab exactly one of these two is true, chosen by mUsbPresent, so UpdateUsb raises
    /// both when presence flips.
    /// </summary>
    public bool IsMainPanelVisible => mTab == Tab.Main && mUsbPresent;
    public bool IsVisibleUSBNotRecoginze => mTab == Tab.Main && !mUsbPresent;
    public bool IsSettingPanelVisible => mTab == Tab.Setting;
    public bool IsAboutPanelVisible => mTab == Tab.About;
    public bool IsEmailSupportPanelVisible => mTab == Tab.EailSupport;
    public string CheckUSB => mUsbPresent ? "usbconnected.png" : "usbnotconnected.png";
    public bool IsLoader => false;
    public string TransferButtonText => OperatingSystem.IsMacCatalyst() ? AppResources.TransferfromBririRotoMAC : AppResources.TransferallfilesfromBririRotoPC;

    private string mFileSystem, mDeviceStorage, mDeviceAvailable, mFirmware, mAppVersion, mYear, mLanguageName;
    public string FileSystemlbl { get => mFileSystem; set => Set(ref mFileSystem, value); }
    public string DeviceStoragelbl { get => mDeviceStorage; set => Set(ref mDeviceStorage, value); }
    public string DeviceAvailablelbl { get => mDeviceAvailable; set => Set(ref mDeviceAvailable, value); }
    /// <summary>
    /// IsVisibleFirmwarelbl is derived from mFirmware, so the setter raises it too, even when the
    /// value did not change.
    /// </summary>
    public string FirmwareVersionlbl { get => mFirmware; set { Set(ref mFirmware, value); OnPropertyChanged(nameof(IsVisibleFirmwarelbl)); } }
    public bool IsVisibleFirmwarelbl => !string.IsNullOrEmpty(mFirmware);
    public string IsAppVersionlbl { get => mAppVersion; set => Set(ref mAppVersion, value); }
    public string IsYearlbl { get => mYear; set => Set(ref mYear, value); }
    public string LanguageName { get => mLanguageName; set => Set(ref mLanguageName, value); }

    private bool mLanguageListVisible;
    public bool IsVisibleLanguageCollection { get => mLanguageListVisible; set => Set(ref mLanguageListVisible, value); }
    /// <summary>
    /// Builds a new list on each read; it holds the display names, which SelectedLanguage maps back
    /// to codes through Languages.
    /// </summary>
    public List<string> LanguageCollection => Languages.Keys.ToList();

    private string mSelectedLanguage;
    /// <summary>Choosing a language applies it and rebuilds the dashboard in it.</summary>
    public string SelectedLanguage
    {
        get => mSelectedLanguage;
        set
        {
            Set(ref mSelectedLanguage, value);
            // Null, as from a cleared selection, is only stored; any other value must be a key of
            // Languages, or the indexer throws KeyNotFoundException.
            if (value == null)
                return;
            CommonMethods.ApplyLanguage(Languages[value]);
            App.NavigationService.ShowDashboard();
        }
    }

    private string mName, mEmail, mSubject, mBody;
    public string Name { get => mName; set => Set(ref mName, value); }
    public string Email { get => mEmail; set => Set(ref mEmail, value); }
    public string Subject { get => mSubject; set => Set(ref mSubject, value); }
    public string Body { get => mBody; set => Set(ref mBody, value); }

    public Command MainCommand => new Command(() => SelectTab(Tab.Main));
    public Command SettingCommand => new Command(() => SelectTab(Tab.Setting));
    public Command AboutCommand => new Command(() => SelectTab(Tab.About));
    public Command EailSupportCommand => new Command(() => SelectTab(Tab.EailSupport));
    /// <summary>
    /// The task from Launcher.OpenAsync is not awaited, so the command returns before the link
    /// opens.
    /// </summary>
    public Command PrivacyPolicyCommand => new Command(() => Launcher.OpenAsync(ApplicationParameters.PrivacyPolicyUrl));
    public Command ChatCommand => new Command(() => Launcher.OpenAsync(ApplicationParameters.ChatUrl));
    public Command FAQCommand => new Command(() => Launcher.OpenAsync(ApplicationParameters.FAQUrl));
    public Command GetHelpCommand => new Command(() => Launcher.OpenAsync(ApplicationParameters.GetHelpUrl));
    public Command HowtoVideoCommand => new Command(() => Launcher.OpenAsync(ApplicationParameters.HowtoVideosUrl));

    public Command TransferToPC => new Command(() => App.NavigationService.NavigateTo(AppPages.TransferPage, null));
    public Command BackupToUSBCommand => new Command(() => App.NavigationService.NavigateTo(AppPages.BackupToUSBPage, null));
    public Command DefaultFolderCommand => new Command(() => App.NavigationService.NavigateTo(AppPages.DefaultFolderPage, null));
    /// <summary>
    /// ShowPopup is the CommunityToolkit.Maui extension and shows the contact window over the
    /// current main page.
    /// </summary>
    public Command ContactUSCommand => new Command(() => Application.Current.MainPage.ShowPopup(new ContactUSWindow()));
    public Command DropDownCommand => new Command(() => IsVisibleLanguageCollection = !IsVisibleLanguageCollection);

    /// <summary>Signs in first when needed; the manager opens the main view after the sign-in.</summary>
    public Command BackupFromFacebookCommand => new Command(() =>
    {
        if (FacebookManager.CheckAuthorization(true, true))
            App.NavigationService.NavigateTo(AppPages.BackupFacebookMainView, null);
    });

    public Command BackupFromInstagramCommand => new Command(() =>
    {
        if (InstagramManager.CheckAuthorization(true))
            App.NavigationService.NavigateTo(AppPages.BackupInstagramMainView, null);
    });

    /// <summary>Opens the drive in the system's file browser.</summary>
    public Command ViewCommand => new Command(() =>
    {
        // Mac Catalyst uses the open command, other systems Explorer. The Process returned, which
        // may be null, is disposed at once, since nothing waits for it.
        if (DriveManager.CheckAccess(true))
            Process.Start(OperatingSystem.IsMacCatalyst() ? "open" : "explorer.exe", DriveManager.GetUsbDrive().RootDirectory.FullName)?.Dispose();
    });

    public Command EraseDeviceCommand => new Command(async () =>
    {
        // The question is asked only once CheckAccess has passed; both checks must succeed before
        // anything is erased.
        if (DriveManager.CheckAccess(true) && await CommonMethods.Ask(AppResources.EraseDevice, AppResources.EraseDeviceQuestion))
        {
            // Erase runs on the calling UI thread, whereas Format below is moved to the thread
            // pool and awaited.
            DriveManager.Erase();
            await CommonMethods.Alert(AppResources.EraseDevice, AppResources.EraseDeviceDone);
        }
    });

    public Command FormatBririRoCommand => new Command(async () =>
    {
        if (DriveManager.CheckAccess(true) && await CommonMethods.Ask(AppResources.FormatBririRoUSB, AppResources.FormatQuestion))
        {
            // The done alert appears only after the formatting task has completed.
            await Task.Run(DriveManager.Format);
            await CommonMethods.Alert(AppResources.FormatBririRoUSB, AppResources.FormatDone);
        }
    });

    /// <summary>Refuses an empty field; else composes the message to support and clears the fields.</summary>
    public Command EmailSendCommand => new Command(async () =>
    {
        // Whitespace-only input counts as empty too, so nothing is composed until all four fields
        // have text.
        if (new[] { Name, Email, Subject, Body }.Any(string.IsNullOrWhiteSpace))
        {
            await CommonMethods.Alert(AppResources.EmailSupport, AppResources.FillEveryField);
            return;
        }
        // The full type name is needed because this class's own Email string property hides MAUI's
        // Email type here. The body is the message, a blank line, then the sender: Body "Hi", Name
        // "N" and Email "e@x" give "Hi", an empty line, and "N <e@x>".
        await Microsoft.Maui.ApplicationModel.Communication.Email.Default.ComposeAsync(new EmailMessage
        {
            To = new List<string> { ApplicationParameters.SupportEmail },
            Subject = Subject,
            Body = $"{Body}{Environment.NewLine}{Environment.NewLine}{Name} <{Email}>",
        });
        // The fields are cleared once ComposeAsync returns, whatever the user then does with the
        // draft; an exception from it skips this, leaving them filled.
        Name = Email = Subject = Body = null;
    });

    /// <summary>The BririRo drives; BackupDialogVM starts on the first.</summary>
    public List<DriveInfo> driveInfos() => DriveManager.GetDrives();

    private Color TabColor(Tab tab) => mTab == tab ? SelectedTabColor : Colors.Transparent;

    private void SelectTab(Tab tab)
    {
        mTab = tab;
        // Any tab change also closes the language drop-down.
        IsVisibleLanguageCollection = false;
        // The four button colours and five panel flags are raised; CheckUSB does not depend on the
        // tab and is left alone.
        foreach (var name in new[] { nameof(IsMainButtonClicked), nameof(IsSettingButtonClicked), nameof(IsAboutButtonClicked), nameof(IsEmailButtonClicked),
            nameof(IsMainPanelVisible), nameof(IsVisibleUSBNotRecoginze), nameof(IsSettingPanelVisible), nameof(IsAboutPanelVisible), nameof(IsEmailSupportPanelVisible) })
            OnPropertyChanged(name);
    }

    /// <summary>Reads the drive and updates the USB icon, the panels, the DataStore and the About labels.</summary>
    public void UpdateUsb()
    {
        // Only the first drive counts; with none, drive is null and every drive label below is
        // cleared.
        var drive = driveInfos().FirstOrDefault();
        var store = DataStore.Instance;
        // Must run before IsUSBRecognized is overwritten below. It becomes true when a recognized
        // drive disappears and stays true on later empty ticks. Having no drive from the start
        // gives false, as does a present drive. E.g. recognized then none gives true; none again
        // keeps true; plugging in gives false.
        store.IsUSBInterrupted = drive == null && (store.IsUSBRecognized || store.IsUSBInterrupted);
        store.IsUSBRecognized = drive != null;
        // The storage list has at most one entry and is rebuilt on each call.
        store.GetStorageDevices = drive == null ? new List<StorageDevice>() : new List<StorageDevice> { new StorageDevice { Name = drive.Name, Size = SizeText(drive.TotalSize) } };
        FileSystemlbl = drive?.DriveFormat;
        DeviceStoragelbl = drive == null ? null : SizeText(drive.TotalSize);
        DeviceAvailablelbl = drive == null ? null : SizeText(drive.AvailableFreeSpace);
        // Firmware is read only on the first call that sees the drive, while mUsbPresent is still
        // false, and cleared when the drive goes; later ticks keep the stored value.
        if (drive == null || !mUsbPresent)
            FirmwareVersionlbl = drive == null ? null : DriveManager.GetFirmwareRevision();
        // Presence unchanged: the icon and main panels need no notification.
        if (mUsbPresent == (drive != null))
            return;
        mUsbPresent = drive != null;
        OnPropertyChanged(nameof(CheckUSB));
        OnPropertyChanged(nameof(IsMainPanelVisible));
        OnPropertyChanged(nameof(IsVisibleUSBNotRecoginze));
    }

    /// <summary>
    /// Decimal gigabytes (1e9 bytes) with up to two decimals in the current culture: 15 999 999 999
    /// bytes gives 16 GB, 1 500 000 000 gives 1.5 GB.
    /// </summary>
    private static string SizeText(long bytes) => $"{bytes / 1e9:0.##} GB";
}
