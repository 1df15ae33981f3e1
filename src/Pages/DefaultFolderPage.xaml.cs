/*
 * Builds the page from its XAML markup and binds it to a new DefaultFolderVM instance.
 */
using BririRo.ViewModels;

namespace BririRo.Pages;

public partial class DefaultFolderPage : ContentPage
{
    public DefaultFolderPage()
    {
        InitializeComponent();
        BindingContext = new DefaultFolderVM();
    }
}
