/*
 * Holds a storage device's name and its size as text.
 */
namespace BririRo.Models;

public class StorageDevice
{
    public string Name { get; set; }
    public string Size { get; set; }
}
