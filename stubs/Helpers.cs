// Stand-in for the outside Helpers library, which can't be had here: only the members that this
// program calls, written from their callers.
using System.Diagnostics;
using System.Text;

namespace Helpers;

/// <summary>
/// A cancellation asked for on one thread and checked on another.
/// </summary>
public interface ICancellation
{
    /// <summary>
    /// Makes a cancellation whose <see cref="Check"/> runs <paramref name="onCancelled"/> once
    /// <see cref="Cancel"/> was called.
    /// </summary>
    static ICancellation Create(Action onCancelled) => new Cancellation(onCancelled);

    bool IsCancellationRequested { get; }

    void Cancel();

    /// <summary>
    /// Called by the worker between steps: runs the callback when cancelling was asked.
    /// </summary>
    void Check();

    private sealed class Cancellation(Action onCancelled) : ICancellation
    {
        private volatile bool _isCancellationRequested;

        public bool IsCancellationRequested => _isCancellationRequested;

        public void Cancel() => _isCancellationRequested = true;

        public void Check()
        {
            if (_isCancellationRequested)
                onCancelled();
        }
    }
}

public static class FileHelper
{
    /// <summary>
    /// The folder of the file when it exists, else the fallback folder when that exists, else the
    /// user's documents.
    /// </summary>
    public static string GetInitialFolderForFile(string? filePath, string? fallbackFolder = null)
    {
        string? folder = string.IsNullOrWhiteSpace(filePath) ? null : Path.GetDirectoryName(GetAbsolutePath(filePath));
        if (Directory.Exists(folder))
            return folder;
        return Directory.Exists(fallbackFolder) ? fallbackFolder : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }

    /// <summary>
    /// The folder when it exists, else the user's documents.
    /// </summary>
    public static string GetInitialFolderForFolder(string? folderPath) =>
        Directory.Exists(folderPath) ? folderPath : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

    /// <summary>
    /// The full path without a trailing separator; null and "" give "".
    /// </summary>
    public static string NormalizePath(string? path) =>
        string.IsNullOrEmpty(path) ? "" : Path.TrimEndingDirectorySeparator(Path.GetFullPath(path));

    /// <summary>
    /// The path made absolute against the working directory.
    /// </summary>
    public static string GetAbsolutePath(string path) => Path.GetFullPath(path);
}

public static class Explorer
{
    /// <summary>
    /// Opens the item's folder in Windows Explorer with the item selected.
    /// </summary>
    public static void OpenFolderAndSelectItem(string path) =>
        Process.Start("explorer.exe", $"/select,\"{path}\"");
}

public static class StringExtensions
{
    /// <summary>
    /// The text repeated <paramref name="count"/> times.
    /// </summary>
    public static string Replicate(this string text, int count) => new StringBuilder().Insert(0, text, count).ToString();
}

public static class ExceptionExtensions
{
    /// <summary>
    /// The exception's text; <see cref="Exception.ToString"/> already holds each inner exception.
    /// </summary>
    public static string ToStringWithInners(this Exception exception) => exception.ToString();
}
