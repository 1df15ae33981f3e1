/*
 * Starts the app in the saved language, then opens a navigation window on the language page for a
 * first run or on the dashboard once OnLanguage is set; the App class holds the shared navigation
 * service.
 */
using BririRo.Helpers;
using BririRo.Pages;
using BririRo.Properties;
using BririRo.Services;

namespace BririRo
{
    public partial class App : Application
    {
        public static NavigationService NavigationService { get; } = new NavigationService();
        public static CommonMethods AppResource { get; } = new CommonMethods();

        public App()
        {
            InitializeComponent();
            // The culture is set here, before CreateWindow builds any page, so the first page
            // already reads its texts in the saved language.
            CommonMethods.ApplyLanguage(Settings1.Default.Language);
        }

        /// <summary>
        /// The first run shows the language page; after it, the dashboard.
        /// </summary>
        protected override Window CreateWindow(IActivationState activationState) =>
            new Window(new NavigationPage(Settings1.Default.OnLanguage ? new DashboardPage() : new LanguagePage()));
    }
}
