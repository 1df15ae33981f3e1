/*
 * Content page whose constructor only builds the controls declared in its XAML.
 */
namespace BririRo.Pages;

public partial class BackupToUSBPage : ContentPage
{
    public BackupToUSBPage()
	{
		InitializeComponent();
    }
}
