/*
 * Builds the page, then sets the OnLanguage setting to true and saves it.
 */
using BririRo.Pages;
namespace BririRo.Pages
{
    public partial class LanguagePage : ContentPage
    {
        public LanguagePage()
        {
            InitializeComponent();

            Properties.Settings1.Default.OnLanguage = true;
            // Without Save, the flag would not persist after the app exits.
            Properties.Settings1.Default.Save();
        }
    }
}
