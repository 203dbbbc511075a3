/*
 * Creates a throwaway UiPath project on disk for tests. It writes a project.json that names Demo
 * with Main.xaml as its main workflow, and one workflow file for each (file, body) pair, wrapped
 * in a fixed Activity root. Dispose removes the whole temporary folder recursively.
 */
namespace UiPathCnv.Tests;

/// <summary>
/// A small UiPath project in a temporary folder: project.json and its workflows.
/// </summary>
public sealed class TestProject : IDisposable
{
    public TestProject(params (string File, string Body)[] workflows)
    {
        Directory.CreateDirectory(Path.Combine(Folder, "project"));
        Directory.CreateDirectory(ResultFolder);
        File.WriteAllText(ProjectFile, """{ "name": "Demo", "main": "Main.xaml" }""");
        foreach (var (file, body) in workflows)
        {
            string path = Path.Combine(Folder, "project", file);
            // A file name may contain subfolders; for example, "Sub/Flow.xaml" creates project/Sub
            // first.
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            // The body is placed inside the Activity root after x:Members, and the root declares
            // the ui, x and sap2010 prefixes, so tests pass only the inner activities.
            File.WriteAllText(path, $"""
                <Activity x:Class="Demo" xmlns="http://schemas.microsoft.com/netfx/2009/xaml/activities"
                          xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml"
                          xmlns:ui="http://schemas.uipath.com/workflow/activities"
                          xmlns:sap2010="http://schemas.microsoft.com/netfx/2010/xaml/activities/presentation">
                  <x:Members />
                  {body}
                </Activity>
                """);
        }
    }

    /// <summary>
    /// This initializer runs before the constructor body, so Folder already exists when the
    /// constructor uses it, and each instance gets a new folder.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("uipathcnv").FullName;

    public string ProjectFile => Path.Combine(Folder, "project", "project.json");

    public string ResultFolder => Path.Combine(Folder, "result");

    public void Dispose() => Directory.Delete(Folder, true);
}
