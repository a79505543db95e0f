using System.IO;

/// <summary>
/// File access of the save and news code, on the real file system.
/// </summary>
public static class FileWrapper
{
    public static bool Exists(string _path)
    {
        return File.Exists(_path);
    }

    /// <summary>
    /// A missing file is no error.
    /// </summary>
    public static void Delete(string _path)
    {
        if (File.Exists(_path))
        {
            File.Delete(_path);
        }
    }

    public static void WriteAllBytes(string _path, byte[] _data)
    {
        File.WriteAllBytes(_path, _data);
    }
}
