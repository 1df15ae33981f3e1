using BririRo.Models;
using BririRo.Services;
using System.Management;

namespace BririRo.Pages;

public partial class DashboardPage : ContentPage
{
    private void BackButton_Clicked(object sender, EventArgs e)
    {
        // Clears the started flag before the processes are killed and the app quits, so the
        // database no longer marks the job as running. The returned result is never checked.
        DatabaseService.UpdateMcmdStartedFlag("N", ApplicationParameters.DatabaseConnectionString);

        // Terminate the running Python script and batch file processes that this app started
        KillProcess("python");
        KillProcess("cmd");

        // Close the application window
        Microsoft.Maui.Controls.Application.Current.Quit();
    }

    // Method to forcefully terminate this app's processes of that name
    void KillProcess(string processName)
    {
        ProcessSupport.KillProcess(processName);
    }
}
