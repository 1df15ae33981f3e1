/*
 * Launches the iOS app by handing control to UIKit.
 */
using ObjCRuntime;
using UIKit;

namespace BririRo
{
    public class Program
    {
        static void Main(string[] args)
        {
            // Null keeps the default UIApplication class, and AppDelegate receives the app's
            // lifecycle events.
            UIApplication.Main(args, null, typeof(AppDelegate));
        }
    }
}
