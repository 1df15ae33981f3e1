using System.Diagnostics;

namespace BririRo.Services;

public static class ProcessSupport
{
    /// <summary>Ends every process of that name, with the processes it started.</summary>
    public static void KillProcess(string processName)
    {
        foreach (var process in Process.GetProcessesByName(processName))
            using (process)
                process.Kill(true);
    }
}
