using Microsoft.Data.Sqlite;

namespace BririRo.Services;

public static class DatabaseService
{
    /// <summary>Stores the started flag of the mcmd job (its one row), creating the table if
    /// missing; returns the rows written.</summary>
    public static int UpdateMcmdStartedFlag(string flag, string connectionString)
    {
        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "CREATE TABLE IF NOT EXISTS McmdStatus (Id INTEGER PRIMARY KEY CHECK (Id = 1), StartedFlag TEXT NOT NULL)";
        command.ExecuteNonQuery();
        command.CommandText = "INSERT INTO McmdStatus (Id, StartedFlag) VALUES (1, $flag) ON CONFLICT (Id) DO UPDATE SET StartedFlag = excluded.StartedFlag";
        command.Parameters.AddWithValue("$flag", flag);
        return command.ExecuteNonQuery();
    }
}
