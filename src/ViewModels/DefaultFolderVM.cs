/*
 * Lets the user pick the folder that transfers to the PC start from, and stores it in Settings1,
 * which TransferPageViewModel reads when it is created.
 */
using BririRo.Helpers;
using BririRo.Properties;

namespace BririRo.ViewModels;

/// <summary>The folder where copies to the PC go: Save keeps the chosen one, Reset returns to
/// Pictures/BririRo.</summary>
public class DefaultFolderVM : BaseViewModel
{
    private string mCurrentDir = Settings1.Default.DefaultFolder;

    public string CurrentDir { get => mCurrentDir; set => Set(ref mCurrentDir, value); }

    public Command GoBackCommand => new Command(() => App.NavigationService.NavigateToRoot());
    /// <summary>
    /// A cancelled pick returns null and keeps the current folder; nothing is stored until Save.
    /// </summary>
    public Command FolderCommand => new Command(async () => CurrentDir = await CommonMethods.PickFolder() ?? CurrentDir);
    public Command SaveCommand => new Command(() => Save(CurrentDir));

    public Command ResetCommand => new Command(() =>
    {
        CurrentDir = Settings1.DefaultFolderPath;
        // The setting is stored as an empty string, while the field shows DefaultFolderPath.
        Save("");
    });

    private static void Save(string folder)
    {
        Settings1.Default.DefaultFolder = folder;
        Settings1.Default.Save();
    }
}
