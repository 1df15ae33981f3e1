/*
 * Builds the app for Apple platforms through MauiProgram.CreateMauiApp.
 */
using Foundation;

namespace BririRo
{
    [Register("AppDelegate")]
    public class AppDelegate : MauiUIApplicationDelegate
    {
        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }
}
