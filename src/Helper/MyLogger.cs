using BririRo.Models;

namespace BririRo.Helper;

public class MyLogger
{
    static readonly object Gate = new object();

    /// <summary>Appends a time-stamped line to BririRo.log in the app's data folder.</summary>
    public void Log(string message)
    {
        lock (Gate)
            File.AppendAllText(Path.Combine(ApplicationParameters.DataFolder, "BririRo.log"), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}{Environment.NewLine}");
    }
}
