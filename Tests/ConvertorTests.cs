/*
 * Runs the converter on small test projects and checks the written .sherpa XML, the log, the
 * statistics and the stage callbacks. Convert is the shared driver: it gathers the log lines,
 * passes a cancellation that nothing cancels and empty stage callbacks unless the caller gives
 * others, and then loads the result file. Block, Property and Linked query that XML by block name,
 * property name and link port. The Main workflow holds one case of each path: a mapped, a
 * half-converted, an unconverted, a commented-out and a failing activity, an If with both
 * branches, and two invokes, one of a workflow that exists and one of a workflow that does not.
 */
using System.Xml.Linq;
using Helpers;
using UiPathCnv.Business.Sherpa;
using UiPathCnv.Models;
using Xunit;

namespace UiPathCnv.Tests;

public class ConvertorTests
{
    private static readonly ConvertSettings Plain = new(false, false, false, false, 0);

    /// <summary>
    /// MessageBox carries TopMost, which Map doesn't map, and Delay's Duration is an expression
    /// rather than a TimeSpan, so its parse fails; Assign Set has no mapped attributes at all and
    /// still converts fully.
    /// </summary>
    private const string Main = """
        <Sequence DisplayName="Main" sap2010:WorkflowViewState.IdRef="Sequence_1">
          <ui:LogMessage DisplayName="Hello" Level="Info" Message="[&quot;hi&quot;]" />
          <ui:MessageBox DisplayName="Box" Text="hi" TopMost="True" />
          <ui:TypeInto DisplayName="Type" Text="x" />
          <ui:CommentOut DisplayName="Off">
            <ui:CommentOut.Body>
              <Sequence DisplayName="Ignored"><ui:LogMessage DisplayName="Quiet" Level="Info" /></Sequence>
            </ui:CommentOut.Body>
          </ui:CommentOut>
          <Delay DisplayName="Pause" Duration="[TimeSpan.FromSeconds(1)]" />
          <If DisplayName="Check" Condition="[a]">
            <If.Then><Assign DisplayName="Set" /></If.Then>
            <If.Else>
              <Sequence DisplayName="Calls">
                <ui:InvokeWorkflowFile DisplayName="Run" WorkflowFileName="Sub\Flow.xaml" />
                <ui:InvokeWorkflowFile DisplayName="Gone" WorkflowFileName="Missing.xaml" />
              </Sequence>
            </If.Else>
          </If>
        </Sequence>
        """;

    private static XDocument Convert(TestProject project, ConvertSettings settings, out string log, ConvertStatistics? statistics = null,
                                     IProgessCallback? progessCallback = null)
    {
        // Log lines are joined with newlines so the tests can search the whole log.
        string text = "";
        StartEndCallback none = new(() => { }, () => { });
        ConvertResult result = new Convertor().Convert(project.ProjectFile, project.ResultFolder, settings, m => text += m + "\n",
            ICancellation.Create(() => throw new OperationCanceledException()),
            progessCallback ?? new ProgessCallback(none, none, none, none), statistics ?? new ConvertStatistics());
        log = text;
        return XDocument.Load(result.SherpaProjectFilePath);
    }

    /// <summary>
    /// Single fails the test when no block or more than one block has that name, so names in the
    /// test XML must stay unique.
    /// </summary>
    private static XElement Block(XContainer root, string name) => root.Descendants("Block").Single(b => (string?)b.Attribute("Name") == name);

    private static string Property(XElement block, string name) =>
        (string)block.Elements("Property").Single(p => (string?)p.Attribute("Name") == name).Attribute("Value")!;

    /// <summary>
    /// Compares the Id attributes as strings, the form in which they were written.
    /// </summary>
    private static bool Linked(XDocument doc, XElement from, string port, XElement to) =>
        doc.Descendants("Link").Any(l => (string?)l.Attribute("From") == (string?)from.Attribute("Id")
                                      && (string?)l.Attribute("Port") == port && (string?)l.Attribute("To") == (string?)to.Attribute("Id"));

    [Fact]
    public void Convert_WritesTheSherpaProjectInFourStages()
    {
        using TestProject project = new(("Main.xaml", Main), (@"Sub/Flow.xaml", """<Sequence DisplayName="Flow" />"""));
        List<string> stages = new();
        StartEndCallback stage(string name) => new(() => stages.Add(name + " start"), () => stages.Add(name + " end"));
        ConvertStatistics statistics = new();

        XDocument doc = Convert(project, Plain, out string log, statistics,
            new ProgessCallback(stage("Convert"), stage("Link"), stage("Arrangement"), stage("Save")));

        // Each stage must end before the next one starts.
        Assert.Equal(["Convert start", "Convert end", "Link start", "Link end", "Arrangement start", "Arrangement end", "Save start", "Save end"], stages);
        Assert.True(File.Exists(Path.Combine(project.ResultFolder, "Demo", "Demo.sherpa")));
        // Diagram names are project-relative paths with '/' between folders.
        Assert.Equal(["Main.xaml", "Sub/Flow.xaml"], doc.Root!.Elements("Diagram").Select(d => (string)d.Attribute("Name")!));

        XElement main = Block(doc, "Main");
        Assert.Equal(["Log", "MessageBox", "ToDo", "Comment", "ToDo", "If"], main.Elements("Block").Select(b => (string)b.Attribute("Type")!));
        Assert.Equal("[\"hi\"]", Property(Block(doc, "Hello"), "Message"));
        // The Comment's Text lists the commented activities below Off, leaving Off itself out.
        Assert.Equal("Ignored; Quiet", Property(Block(doc, "Off"), "Text"));
        Assert.Equal("Pause", (string)main.Elements("Block").ElementAt(4).Attribute("Name")!);

        List<XElement> inMain = main.Elements("Block").ToList();
        for (int i = 1; i < inMain.Count; i++)
            Assert.True(Linked(doc, inMain[i - 1], "Next", inMain[i]));
        Assert.True(Linked(doc, Block(doc, "Check"), "True", Block(doc, "Set")));
        // False points at the first Else activity, the Sequence Calls, not at the activities
        // inside it.
        Assert.True(Linked(doc, Block(doc, "Check"), "False", Block(doc, "Calls")));
        Assert.True(Linked(doc, Block(doc, "Run"), "Next", Block(doc, "Gone")));
        // The backslash in Sub\Flow.xaml is turned into '/' so it matches the diagram name.
        Assert.Equal("Sub/Flow.xaml", Property(Block(doc, "Run"), "Diagram"));
        Assert.Contains("'Missing.xaml' that 'Gone' invokes is not in the project", log);

        // Main is a top-level block at depth 0, row 0, and Hello is its first child at depth 1,
        // row 1.
        Assert.Equal(("0", "0"), ((string)main.Attribute("X")!, (string)main.Attribute("Y")!));
        Assert.Equal(("200", "80"), ((string)inMain[0].Attribute("X")!, (string)inMain[0].Attribute("Y")!));
        // Set sits at depth 2, below Main and then the If Check, so its X is 2 × 200.
        Assert.Equal("400", (string)Block(doc, "Set").Attribute("X")!);
        // The Else blocks are placed on rows after the Then blocks.
        Assert.True((int)Block(doc, "Calls").Attribute("Y")! > (int)Block(doc, "Set").Attribute("Y")!);

        // TopMost shows up in the half-converted message, TypeInto in the unconverted message, and
        // Delay 'Pause' in the exception message.
        Assert.Contains("TopMost", log);
        Assert.Contains("TypeInto", log);
        Assert.Contains("Delay 'Pause'", log);
        Assert.Equal(1, statistics.HalfConvertedActivitiesDic["MessageBox"]);
        Assert.Equal(1, statistics.ExceptionActivitiesDic["Delay"]);
        // Off, Ignored and Quiet are counted, the CommentOut itself included.
        Assert.Equal(3, statistics.CommentedActivitiesDic.Values.Sum());
        // Main, Hello, Check, Set, Calls, Run, Gone and Flow of 11 activities that are not commented.
        Assert.Equal(string.Join(Environment.NewLine,
            "Total activities: 11", "Converted: 8", "Converted %: 73", "Commented: 3", "Unconverted, total count: 1",
            "Unconverted, by activities names:", " - TypeInto: 1", ""), statistics.ToText());
    }

    [Fact]
    public void CollectStatistics_CountsTheActivitiesOfEveryWorkflow()
    {
        using TestProject project = new(("Main.xaml", Main), ("Sub/Flow.xaml", """<Sequence DisplayName="Flow" />"""));
        Statistics statistics = new();
        List<string> log = new();

        new Convertor().CollectStatistics(project.ProjectFile, log.Add, ICancellation.Create(() => throw new OperationCanceledException()), statistics);

        Assert.Equal(["Workflow Main.xaml", "Workflow Sub/Flow.xaml"], log);
        string text = statistics.ToText();
        // CollectStatistics counts commented activities too: Main's 13 plus Flow make 14, of which
        // 4 are Sequence (Main, Ignored, Calls, Flow) and 2 are LogMessage (Hello, Quiet).
        Assert.Contains("Total activities: 14", text);
        Assert.Contains(" - Sequence: 4", text);
        Assert.Contains(" - LogMessage: 2", text);
    }

    [Fact]
    public void ToDoContainers_FollowTheSettings()
    {
        const string body = """
            <Sequence DisplayName="Main">
              <ui:RetryScope DisplayName="Retry">
                <ui:RetryScope.ActivityBody><ActivityAction><ui:LogMessage DisplayName="Inner" Level="Info" /></ActivityAction></ui:RetryScope.ActivityBody>
              </ui:RetryScope>
            </Sequence>
            """;
        using TestProject project = new(("Main.xaml", body));

        XElement plain = Block(Convert(project, Plain, out _), "Retry");
        Assert.Equal("false", (string)plain.Attribute("IsCollapsed")!);
        Assert.Equal(["Log"], plain.Elements("Block").Select(b => (string)b.Attribute("Type")!));

        XElement toDo = Convert(project, new ConvertSettings(true, true, true, true, 0), out _).Descendants("Block")
            .Single(b => (string?)b.Attribute("Type") == "ToDo");
        Assert.Equal("true", (string)toDo.Attribute("IsCollapsed")!);
        Assert.StartsWith("<ui:RetryScope DisplayName=\"Retry\"", (string)toDo.Attribute("Name")!);
        Assert.Equal(["Stop", "Log"], toDo.Elements("Block").Select(b => (string)b.Attribute("Type")!));
    }

    [Theory]
    [InlineData(2, new[] { "A; B", "C" })]
    [InlineData(3, new[] { "A", "B", "C" })]
    public void UnconvertedActivitiesInARow_ShareAToDoContainerFromTheMinCount(int minCount, string[] toDoNames)
    {
        using TestProject project = new(("Main.xaml", """
            <Sequence DisplayName="Main">
              <ui:Click DisplayName="A" /><ui:Click DisplayName="B" /><Assign DisplayName="Set" /><ui:Click DisplayName="C" />
            </Sequence>
            """));

        XDocument doc = Convert(project, Plain with { MinToDoActivitiesCount = minCount }, out _);

        Assert.Equal(toDoNames, doc.Descendants("Block").Where(b => (string?)b.Attribute("Type") == "ToDo").Select(b => (string)b.Attribute("Name")!));
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void CleanProjectResultFolder_EmptiesTheProjectFolderFirst(bool isClean, bool isOldFileKept)
    {
        using TestProject project = new(("Main.xaml", """<Sequence DisplayName="Main" />"""));
        // A file left in the project's result folder by an earlier run.
        string oldFile = Path.Combine(project.ResultFolder, "Demo", "old.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(oldFile)!);
        File.WriteAllText(oldFile, "old");

        Convert(project, Plain with { IsCleanProjectResultFolder = isClean }, out _);

        // Only the clean setting deletes it.
        Assert.Equal(isOldFileKept, File.Exists(oldFile));
    }

    [Fact]
    public void Cancel_EndsTheRunBeforeAnythingIsSaved()
    {
        using TestProject project = new(("Main.xaml", Main));
        ICancellation cancellation = ICancellation.Create(() => throw new OperationCanceledException());
        bool isSaveStarted = false;
        StartEndCallback none = new(() => { }, () => { });

        // The first log call, the convert stage's workflow line, cancels the run, so it throws
        // before the save stage starts.
        Assert.Throws<OperationCanceledException>(() => new Convertor().Convert(project.ProjectFile, project.ResultFolder, Plain,
            _ => cancellation.Cancel(), cancellation,
            new ProgessCallback(none, none, none, new StartEndCallback(() => isSaveStarted = true, () => { })), new ConvertStatistics()));

        Assert.False(isSaveStarted);
        // The project folder is created only in the save stage, so it must not exist after a
        // cancelled run.
        Assert.False(Directory.Exists(Path.Combine(project.ResultFolder, "Demo")));
    }
}
