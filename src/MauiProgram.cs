/*
 * Builds the MAUI app with App as its application class.
 */
namespace BririRo
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp() => MauiApp.CreateBuilder().UseMauiApp<App>().Build();
    }
}
