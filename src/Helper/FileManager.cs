namespace BririRo.Helper;

public static class FileManager
{
    /// <summary>The files found, each with the folder it was found under.</summary>
    public class SearchResult
    {
        public List<(string Folder, FileInfo File)> Files { get; } = new List<(string Folder, FileInfo File)>();
        public int Count => Files.Count;
        public long TotalSize => Files.Sum(found => found.File.Length);
    }

    /// <summary>Finds the files under the folders whose extension is one of those given (null:
    /// every file), skipping hidden and system files and folders it may not read.</summary>
    public static SearchResult Search(IEnumerable<string> folders, string[] extensions, CancellationToken token)
    {
        var result = new SearchResult();
        var options = new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true };
        foreach (var folder in folders)
            foreach (var file in new DirectoryInfo(folder).EnumerateFiles("*", options))
            {
                token.ThrowIfCancellationRequested();
                if (extensions == null || extensions.Contains(file.Extension, StringComparer.OrdinalIgnoreCase))
                    result.Files.Add((folder, file));
            }
        return result;
    }
}
