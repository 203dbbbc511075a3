using System.Text;
using UiPathCnv.Business.Sherpa;
using UiPathCnv.Business.UiPath;

namespace UiPathCnv.Business.Research;

public static class ActualResearch
{
    /// <summary>
    /// Writes beside the project.json a text file that lists each activity that the project uses,
    /// its count, the block that the converter maps it to, and whether the toolbox holds that
    /// block; <paramref name="destProjectJsonPath"/> comes back as that file's path.
    /// </summary>
    public static void UiPathXmlTest1(string sourceToolBoxXamlPath, ref string destProjectJsonPath)
    {
        HashSet<string> toolboxBlocks = CsClassesCreater.LoadBlocks(sourceToolBoxXamlPath).Select(b => b.Attribute("Name")!.Value).ToHashSet();
        UiPathProject project = UiPathProject.Load(destProjectJsonPath);

        StringBuilder sb = new StringBuilder();
        sb.AppendLine($"Activities of {project.Name}: name, count, block, in toolbox");
        foreach (var activity in project.Workflows.SelectMany(w => w.Root.DescendantsAndSelf).Where(x => x.IsBlock)
                     .GroupBy(x => x.ActivityName).OrderByDescending(g => g.Count()).ThenBy(g => g.Key))
        {
            string? block = Convertor.BlockOf(activity.Key);
            sb.AppendLine($"{activity.Key}\t{activity.Count()}\t{block ?? "none"}\t{(block != null && toolboxBlocks.Contains(block) ? "yes" : "no")}");
        }

        string resultFile = Path.Combine(project.Folder, "ActualResearch.txt");
        File.WriteAllText(resultFile, sb.ToString());
        destProjectJsonPath = resultFile;
    }
}
