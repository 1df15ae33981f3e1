// Stand-in for the parts of CommunityToolkit.Maui that the app calls: Popup and ShowPopup (shown
// as a modal page), FolderPicker (asks the Mac host stand-in for a path), and one type in each
// namespace that the app's files name in a using.
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui.Views
{
    public class Popup : ContentView
    {
        public Color? Color { get; set; }
        public bool CanBeDismissedByTappingOutsideOfPopup { get; set; } = true;

        public void Close() => (Parent as Page)?.Navigation.PopModalAsync();
    }

    public static class PopupExtensions
    {
        public static void ShowPopup(this Page page, Popup popup) =>
            page.Navigation.PushModalAsync(new ContentPage { Title = popup.GetType().Name, Content = popup });
    }
}

namespace CommunityToolkit.Maui.Storage
{
    public record Folder(string Path, string Name);

    public record FolderPickerResult(Folder? Folder, Exception? Exception)
    {
        public bool IsSuccessful => Exception == null;
    }

    public class FolderPicker
    {
        public static FolderPicker Default { get; } = new();

        public async Task<FolderPickerResult> PickAsync(CancellationToken cancellationToken)
        {
            var path = (await MacHost.Screen.AskAsync("? Choose a folder (its path; empty cancels):"))?.Trim();
            return string.IsNullOrEmpty(path)
                ? new FolderPickerResult(null, new OperationCanceledException("No folder was chosen"))
                : new FolderPickerResult(new Folder(path, System.IO.Path.GetFileName(path)), null);
        }
    }
}

// The app's files name these namespaces in usings; each needs one type to exist.
namespace CommunityToolkit.Maui { public static class Toolkit { } }
namespace CommunityToolkit.Maui.Alerts { public static class Alerts { } }
namespace CommunityToolkit.Maui.Core { public static class Core { } }
namespace CommunityToolkit.Maui.Core.Extensions { public static class Extensions { } }
namespace CommunityToolkit.Maui.Core.Platform { public static class Platform { } }
