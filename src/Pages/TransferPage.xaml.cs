/*
 * Builds the transfer page, choosing the folder-prompt label text by platform before attaching a
 * new view model as the binding context.
 */
namespace BririRo.Pages;

public partial class TransferPage
{
    public TransferPage()
    {
        // Must run first: it creates ChooseFolderTagLabel, which is null until then, so setting
        // its Text earlier would fail.
        InitializeComponent();
        // Xaml Label localization
        if (OperatingSystem.IsMacCatalyst())
        {
            ChooseFolderTagLabel.Text = BririRo.Resources.Strings.AppResources.ChoosethefolderMac;
        }
        else
        {
            ChooseFolderTagLabel.Text = BririRo.Resources.Strings.AppResources.Choosethefolderwhereyou_dliketosave;
        }
        BindingContext = new ViewModels.TransferPageViewModel();
    }
}
