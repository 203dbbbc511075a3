using System.Text.Json;
using System.Xml.Linq;
using UiPathCnv.Business.UiPath.Models;

namespace UiPathCnv.Business.UiPath;

/// <summary>
/// A workflow of a UiPath project: its file name relative to the project, and its syntax tree.
/// </summary>
public record UiPathWorkflow(string Name, XBlock Root);

/// <summary>
/// A UiPath project read from its project.json.
/// </summary>
public record UiPathProject(string Name, string Folder, IReadOnlyList<UiPathWorkflow> Workflows)
{
    /// <summary>
    /// Reads project.json's name and main; the workflows are main first, then every other .xaml
    /// below the project's folder.
    /// </summary>
    public static UiPathProject Load(string projectFile)
    {
        using JsonDocument json = JsonDocument.Parse(File.ReadAllText(projectFile));
        string name = json.RootElement.GetProperty("name").GetString()!;
        string folder = Path.GetDirectoryName(Path.GetFullPath(projectFile))!;
        string main = Path.GetFullPath(Path.Combine(folder, json.RootElement.GetProperty("main").GetString()!));

        IEnumerable<string> files = Directory.EnumerateFiles(folder, "*.xaml", SearchOption.AllDirectories)
            .Select(Path.GetFullPath).Where(f => f != main).Order(StringComparer.OrdinalIgnoreCase).Prepend(main);
        return new UiPathProject(name, folder, files.Select(f => LoadWorkflow(folder, f)).ToList());
    }

    /// <summary>
    /// The workflow's name as a project-relative path with '/' between folders.
    /// </summary>
    public static string WorkflowName(string relativePath) => relativePath.Replace('\\', '/');

    private static UiPathWorkflow LoadWorkflow(string folder, string file)
    {
        string name = WorkflowName(Path.GetRelativePath(folder, file));
        return new UiPathWorkflow(name, new XBlock(XDocument.Load(file).Root!, name));
    }
}
