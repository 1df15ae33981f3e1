using System.Diagnostics;
using System.Reflection;

namespace BririRo.Services;

public static class ProcessSupport
{
    // The runtime's own parent lookup (Windows, Mac and Linux), which Process.Kill(true) walks too.
    private static readonly PropertyInfo ParentProcessId = typeof(Process).GetProperty("ParentProcessId", BindingFlags.NonPublic | BindingFlags.Instance);

    /// <summary>Ends every process of that name that this app started, directly or through its
    /// other processes, with the processes it started. Others of that name are left running.</summary>
    public static void KillProcess(string processName)
    {
        foreach (var process in Process.GetProcessesByName(processName))
            using (process)
                if (IsStartedByThisApp(process))
                    process.Kill(true);
    }

    private static bool IsStartedByThisApp(Process process)
    {
        try
        {
            for (var id = (int)ParentProcessId.GetValue(process); id > 1; )
            {
                if (id == Environment.ProcessId)
                    return true;
                using var parent = Process.GetProcessById(id);
                id = (int)ParentProcessId.GetValue(parent);
            }
        }
        catch (Exception e) when (e is ArgumentException or TargetInvocationException)
        {
            // A process of the chain has ended meanwhile.
        }
        return false;
    }
}
