// Stand-in for the UIKit, Foundation and ObjCRuntime types that the app's Mac Catalyst start names,
// and for MAUI's MauiUIApplicationDelegate. UIApplication.Main launches the app in the host
// (Host.cs) and runs its text screen (Screen.cs) until the user quits.
namespace UIKit
{
    public class UIApplicationDelegate
    {
    }

    public class UIApplication
    {
        public static void Main(string[]? args, string? principalClassName, Type delegateType)
        {
            var appDelegate = (Microsoft.Maui.MauiUIApplicationDelegate)Activator.CreateInstance(delegateType)!;
            if (appDelegate.FinishedLaunching(new UIApplication(), null))
                MacHost.Screen.Run();
        }
    }
}

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegisterAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
    }
}

namespace ObjCRuntime
{
    /// <summary>Only here so that the start's using compiles.</summary>
    public static class Runtime
    {
    }
}

namespace Microsoft.Maui
{
    public abstract class MauiUIApplicationDelegate : UIKit.UIApplicationDelegate
    {
        protected abstract MauiApp CreateMauiApp();

        public virtual bool FinishedLaunching(UIKit.UIApplication application, object? launchOptions)
        {
            MacHost.Host.Launch(CreateMauiApp);
            return true;
        }
    }
}
