/*
 * Checks that CsClassesCreater generates class text for blocks, properties and connections from
 * the toolbox copied beside the test binary. It also checks that a missing or broken toolbox
 * throws. Finally it checks that ActualResearch.UiPathXmlTest1 writes the activity report of a
 * TestProject.
 */
using System.Xml;
using UiPathCnv.Business.Research;
using Xunit;

namespace UiPathCnv.Tests;

public class ToolsTests
{
    private static readonly string Toolbox = Path.Combine(AppContext.BaseDirectory, "app_data", "MainToolbox.xaml");

    /// <summary>
    /// Counts non-overlapping occurrences by splitting. For example, "x public class y public
    /// class" splits into 3 parts, which gives 2.
    /// </summary>
    private static int Count(string text, string part) => text.Split(part).Length - 1;

    [Fact]
    public void CreateBlocksClasses_GivesAClassForEachBlockWithItsPropertiesAndConnections()
    {
        // The toolbox path is supplied as a function, which lets a test substitute a missing or
        // malformed file.
        string text = new CsClassesCreater(() => Toolbox).CreateBlocksClasses();

        Assert.Equal(12, Count(text, "public class "));
        // The raw literal takes its line endings from the source file, so ReplaceLineEndings
        // converts them to Environment.NewLine to match the generated text.
        Assert.Contains("""
            public class IfBlock
            {
                public ConditionProperty Condition { get; set; } = new();
                public NextConnection Next { get; set; } = new();
                public TrueConnection True { get; set; } = new();
                public FalseConnection False { get; set; } = new();
            }
            """.ReplaceLineEndings(), text);
    }

    [Fact]
    public void CreatePropertiesClasses_GivesAClassForEachDistinctPropertyWithItsType()
    {
        string text = new CsClassesCreater(() => Toolbox).CreatePropertiesClasses();

        // A property shared by several blocks must be generated as one class, not repeated.
        Assert.Equal(1, Count(text, "public class TextProperty"));
        Assert.Contains("public class DurationProperty" + Environment.NewLine + "{" + Environment.NewLine + "    public System.TimeSpan Value", text);
    }

    [Fact]
    public void CreateConnectionsClasses_GivesAClassForEachDistinctConnection()
    {
        string text = new CsClassesCreater(() => Toolbox).CreateConnectionsClasses();

        Assert.Equal(3, Count(text, "public class "));
        Assert.Contains("public class FalseConnection", text);
    }

    [Fact]
    public void AMissingOrMalformedToolbox_Throws()
    {
        string folder = Directory.CreateTempSubdirectory("uipathcnv").FullName;
        string malformed = Path.Combine(folder, "MainToolbox.xaml");
        // The Block element is never closed, so reading this file raises XmlException.
        File.WriteAllText(malformed, "<Toolbox><Block Name=\"If\">");

        Assert.Throws<FileNotFoundException>(() => new CsClassesCreater(() => Path.Combine(folder, "none.xaml")).CreateBlocksClasses());
        Assert.Throws<XmlException>(() => new CsClassesCreater(() => malformed).CreatePropertiesClasses());
        Directory.Delete(folder, true);
    }

    [Fact]
    public void UiPathXmlTest1_ListsTheActivitiesWithTheirBlocks()
    {
        using TestProject project = new(("Main.xaml", """
            <Sequence DisplayName="Main">
              <ui:LogMessage DisplayName="A" /><ui:LogMessage DisplayName="B" /><ui:TypeInto DisplayName="C" />
            </Sequence>
            """));
        string path = project.ProjectFile;

        // The path is passed by ref and comes back replaced by the path of the written report.
        ActualResearch.UiPathXmlTest1(Toolbox, ref path);

        Assert.Equal(Path.Combine(Path.GetDirectoryName(project.ProjectFile)!, "ActualResearch.txt"), path);
        // The report has a header, then tab-separated rows of name, count, block and whether the
        // activity is in the toolbox. Rows are in name order: Sequence encloses the others yet
        // comes second. TypeInto has no block, so its row reads none and no.
        Assert.Equal(["Activities of Demo: name, count, block, in toolbox", "LogMessage\t2\tLog\tyes", "Sequence\t1\tSequence\tyes", "TypeInto\t1\tnone\tno"],
            File.ReadAllLines(path));
    }
}
