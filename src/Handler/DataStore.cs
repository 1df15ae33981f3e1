using BririRo.Models;

namespace BririRo.Handler;

/// <summary>The USB state that the dashboard's watch keeps for the rest of the app.</summary>
public class DataStore
{
    public static DataStore Instance { get; } = new DataStore();

    public bool IsUSBRecognized { get; set; }

    /// <summary>True when a drive that was there has gone, until one is back.</summary>
    public bool IsUSBInterrupted { get; set; }

    public List<StorageDevice> GetStorageDevices { get; set; } = new List<StorageDevice>();
}
