namespace BririRo.Models;

/// <summary>One photo or video of the user's social account.</summary>
public class MediaItem
{
    public string Id { get; set; }
    public string Url { get; set; }
    public DateTime Time { get; set; }
    public bool IsVideo { get; set; }

    public override string ToString() => $"{(IsVideo ? "Video" : "Photo")} {Id} {Time:yyyy-MM-dd HH:mm}";
}
