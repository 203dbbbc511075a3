using System.Globalization;
using System.Xml.Linq;
using Helpers;
using UiPathCnv.Business.UiPath;
using UiPathCnv.Business.UiPath.Models;

namespace UiPathCnv.Business.Sherpa;

/// <summary>
/// Converts a UiPath project into a Sherpa RPA project: each workflow becomes a diagram of Sherpa
/// blocks, saved together in one .sherpa XML file.
/// </summary>
public class Convertor : IConvertor
{
    /// <summary>
    /// The UiPath activities this converter knows: the Sherpa block each becomes, and which of its
    /// attributes become which of the block's properties.
    /// </summary>
    private static readonly Dictionary<string, (string Block, Dictionary<string, string> Properties)> Map = new()
    {
        ["Sequence"] = ("Sequence", new()),
        ["Flowchart"] = ("Flowchart", new()),
        ["If"] = ("If", new() { ["Condition"] = "Condition" }),
        ["While"] = ("While", new() { ["Condition"] = "Condition" }),
        ["Assign"] = ("Assign", new() { ["To"] = "Target", ["Value"] = "Value" }),
        ["LogMessage"] = ("Log", new() { ["Level"] = "Level", ["Message"] = "Message" }),
        ["MessageBox"] = ("MessageBox", new() { ["Text"] = "Text", ["Caption"] = "Caption" }),
        ["Delay"] = ("Wait", new() { ["Duration"] = "Duration" }),
        ["InvokeWorkflowFile"] = ("RunDiagram", new() { ["WorkflowFileName"] = "Diagram" }),
        ["Comment"] = ("Comment", new() { ["Text"] = "Text" }),
    };

    /// <summary>
    /// A commented-out activity becomes one Comment block instead of being looked up in Map, so
    /// ConvertList must not count it as unconverted.
    /// </summary>
    private const string CommentOut = "CommentOut";

    /// <summary>
    /// The Sherpa block that the activity becomes, or null when the converter doesn't know it.
    /// </summary>
    public static string? BlockOf(string activityName) => Map.TryGetValue(activityName, out var map) ? map.Block : null;

    /// <summary>
    /// Counts every activity, commented-out ones included, because it walks all descendants that
    /// have a DisplayName; nothing is converted or written.
    /// </summary>
    public void CollectStatistics(string uiPathProjectFile, Action<string> log, ICancellation cancellation, IStatistics statistics)
    {
        foreach (UiPathWorkflow workflow in UiPathProject.Load(uiPathProjectFile).Workflows)
        {
            log($"Workflow {workflow.Name}");
            foreach (XBlock xBlock in workflow.Root.DescendantsAndSelf.Where(x => x.IsBlock))
            {
                // Checked once per activity, so a cancel takes effect between two Add calls.
                cancellation.Check();
                statistics.Add(workflow.Name, xBlock);
            }
        }
    }

    public ConvertResult Convert(string uiPathProjectFile, string resultFolder, ConvertSettings settings, Action<string> log,
                                 ICancellation cancellation, IProgessCallback progessCallback, IConvertStatistics statistics)
    {
        UiPathProject project = UiPathProject.Load(uiPathProjectFile);
        // One Conversion serves the whole project, so its id counter keeps rising across workflows
        // and ids in different diagrams never collide.
        Conversion conversion = new Conversion(settings, log, cancellation, statistics);

        progessCallback.Convert.Start();
        // ToList runs the lazy Select here, so all conversion, logging and statistics happen
        // between the convert stage's Start and End.
        List<Diagram> diagrams = project.Workflows.Select(w =>
        {
            log($"Workflow {w.Name}");
            // The workflow root itself is not converted; its nearest activities become the
            // diagram's top-level blocks.
            return new Diagram(w.Name, conversion.ConvertList(w.Root.ChildBlocks));
        }).ToList();
        progessCallback.Convert.End();

        progessCallback.Link.Start();
        // Case-insensitive, so an invoked file name that differs only in case still matches;
        // HashSet.TryGetValue in Link then returns the stored spelling.
        HashSet<string> names = diagrams.Select(d => d.Name).ToHashSet(StringComparer.OrdinalIgnoreCase);
        foreach (Diagram diagram in diagrams)
            Link(diagram.Blocks, diagram.Links, names, log);
        progessCallback.Link.End();

        progessCallback.Arrangement.Start();
        // The top-level blocks of each diagram start at depth 0, row 0.
        foreach (Diagram diagram in diagrams)
            Arrange(diagram.Blocks, 0, 0);
        progessCallback.Arrangement.End();

        progessCallback.Save.Start();
        string folder = Path.Combine(resultFolder, project.Name);
        // With the setting on, the whole project folder and any earlier output in it are deleted
        // before writing; with it off, old files beside the .sherpa stay.
        if (settings.IsCleanProjectResultFolder && Directory.Exists(folder))
            Directory.Delete(folder, true);
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, project.Name + ".sherpa");
        // Layout is SherpaProject, then Diagram, then Block elements (nested Blocks and an
        // optional Else), followed by the diagram's Link elements, which refer to blocks by Id.
        new XDocument(new XElement("SherpaProject", new XAttribute("Name", project.Name),
            diagrams.Select(d => new XElement("Diagram", new XAttribute("Name", d.Name),
                d.Blocks.Select(ToXml),
                d.Links.Select(l => new XElement("Link", new XAttribute("From", l.From), new XAttribute("Port", l.Port), new XAttribute("To", l.To)))))))
            .Save(file);
        progessCallback.Save.End();

        // The roots returned are the full syntax trees, not only the converted parts.
        return new ConvertResult(file, project.Workflows.Select(w => w.Root).ToList());
    }

    /// <summary>
    /// Links the blocks of each container one to the next, an If to the first block of its Then
    /// and Else, and points each RunDiagram block at the diagram of the workflow it invokes.
    /// </summary>
    private static void Link(List<Block> blocks, List<BlockLink> links, HashSet<string> diagramNames, Action<string> log)
    {
        // Chains a list in order: for blocks A, B and C it adds A to B and B to C as Next; a list
        // of 0 or 1 block gets no link.
        for (int i = 1; i < blocks.Count; i++)
            links.Add(new BlockLink(blocks[i - 1].Id, "Next", blocks[i].Id));

        foreach (Block block in blocks)
        {
            if (block.Type == "If")
            {
                // Only the first block of each branch gets a port link; the recursive calls below
                // chain the rest of the branch.
                if (block.Children.Count > 0)
                    links.Add(new BlockLink(block.Id, "True", block.Children[0].Id));
                if (block.Else.Count > 0)
                    links.Add(new BlockLink(block.Id, "False", block.Else[0].Id));
            }
            // Any block with a Diagram property is handled; in Map only InvokeWorkflowFile, which
            // becomes RunDiagram, produces one.
            if (block.Properties.TryGetValue("Diagram", out string? workflowFile))
            {
                // Example: Sub\Flow.xaml becomes Sub/Flow.xaml, the name LoadWorkflow gave that
                // workflow; an unknown name keeps its original value and is only logged.
                string name = UiPathProject.WorkflowName(workflowFile);
                if (diagramNames.TryGetValue(name, out string? diagram))
                    block.Properties["Diagram"] = diagram;
                else
                    log($"The workflow '{workflowFile}' that '{block.Name}' invokes is not in the project");
            }
            Link(block.Children, links, diagramNames, log);
            Link(block.Else, links, diagramNames, log);
        }
    }

    /// <summary>
    /// Places the blocks one under another, nested blocks moved right by their depth; returns the
    /// next free row.
    /// </summary>
    private static int Arrange(List<Block> blocks, int depth, int row)
    {
        foreach (Block block in blocks)
        {
            // Example: Main at depth 0, row 0 sits at (0, 0); its first child at depth 1, row 1
            // sits at (200, 80); a block in an If's Then one level deeper has X 400.
            block.X = depth * 200;
            block.Y = row++ * 80;
            // Row was post-incremented above, so the children take the rows right after their
            // parent, the Else blocks follow the last Then row, and the next sibling comes after
            // those.
            row = Arrange(block.Else, depth + 1, Arrange(block.Children, depth + 1, row));
        }
        return row;
    }

    /// <summary>
    /// XAttribute writes IsCollapsed as true or false; when an If has no Else blocks the Else
    /// element is left out rather than written empty, because null content is skipped.
    /// </summary>
    private static XElement ToXml(Block block) =>
        new XElement("Block",
            new XAttribute("Id", block.Id), new XAttribute("Type", block.Type), new XAttribute("Name", block.Name),
            new XAttribute("X", block.X), new XAttribute("Y", block.Y), new XAttribute("IsCollapsed", block.IsCollapsed),
            block.Properties.Select(p => new XElement("Property", new XAttribute("Name", p.Key), new XAttribute("Value", p.Value))),
            block.Children.Select(ToXml),
            block.Else.Count > 0 ? new XElement("Else", block.Else.Select(ToXml)) : null);

    /// <summary>
    /// One run of the convert stage: its settings, log, cancellation, statistics and block ids.
    /// </summary>
    private sealed class Conversion(ConvertSettings settings, Action<string> log, ICancellation cancellation, IConvertStatistics statistics)
    {
        /// <summary>
        /// NewBlock uses this counter for the whole run; the first block gets id 1.
        /// </summary>
        private int _lastId;

        private Block NewBlock(string type, string name) => new Block(++_lastId, type, name);

        /// <summary>
        /// Converts the activities of one container in their order. Unconverted activities that
        /// follow each other share one ToDo container when there are at least
        /// MinToDoActivitiesCount of them; fewer get one each.
        /// </summary>
        public List<Block> ConvertList(IEnumerable<XBlock> xBlocks)
        {
            List<Block> blocks = new List<Block>();
            List<XBlock> unconverted = new List<XBlock>();

            void addUnconverted()
            {
                if (unconverted.Count >= settings.MinToDoActivitiesCount)
                    blocks.Add(ToDoOf(unconverted));
                else
                    blocks.AddRange(unconverted.Select(x => ToDoOf([x])));
                unconverted.Clear();
            }

            foreach (XBlock xBlock in xBlocks)
            {
                cancellation.Check();
                // CommentOut is not in Map but must not count as unconverted, so it goes on to
                // Convert.
                if (xBlock.ActivityName != CommentOut && !Map.ContainsKey(xBlock.ActivityName))
                {
                    log($"Unconverted activity {xBlock.ActivityName} '{xBlock.DisplayName}'");
                    statistics.Add(xBlock, ConvertStatusEm.Unconverted);
                    unconverted.Add(xBlock);
                    continue;
                }
                // A converted activity ends the run, so the pending unconverted ones are flushed
                // first to keep their order.
                if (unconverted.Count > 0)
                    addUnconverted();
                blocks.Add(Convert(xBlock));
            }
            // Flushes a run that reaches the end of the list.
            if (unconverted.Count > 0)
                addUnconverted();
            return blocks;
        }

        private Block Convert(XBlock xBlock)
        {
            if (xBlock.ActivityName == CommentOut)
            {
                // DescendantsAndSelf includes the CommentOut itself, so all of its activities
                // count as Commented and Text skips that first one. Example: Off, holding Ignored
                // with Quiet inside, gives the Text "Ignored; Quiet".
                List<XBlock> commented = xBlock.DescendantsAndSelf.Where(x => x.IsBlock).ToList();
                foreach (XBlock x in commented)
                    statistics.Add(x, ConvertStatusEm.Commented);
                Block comment = NewBlock("Comment", xBlock.DisplayName);
                comment.Properties["Text"] = string.Join("; ", commented.Skip(1).Select(x => x.DisplayName));
                return comment;
            }

            var map = Map[xBlock.ActivityName];
            Dictionary<string, string> properties = new Dictionary<string, string>();
            List<string> notCarried = new List<string>();
            try
            {
                // Only attributes without a namespace are read, so prefixed ones such as
                // view-state ids are dropped silently; DisplayName is already the block's name.
                foreach (XAttribute attribute in xBlock.Element.Attributes()
                    .Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None && a.Name.LocalName != "DisplayName"))
                {
                    // Duration is parsed with the invariant culture and written in the constant
                    // format, so 0:1:5 becomes 00:01:05; a value that doesn't parse lands in the
                    // catch.
                    if (map.Properties.TryGetValue(attribute.Name.LocalName, out string? property))
                        properties[property] = property == "Duration"
                            ? TimeSpan.Parse(attribute.Value, CultureInfo.InvariantCulture).ToString("c")
                            : attribute.Value;
                    else
                        notCarried.Add(attribute.Name.LocalName);
                }
            }
            catch (Exception ex)
            {
                log($"Exception in activity {xBlock.ActivityName} '{xBlock.DisplayName}': {ex.Message}");
                statistics.Add(xBlock, ConvertStatusEm.Exception);
                return ToDoOf([xBlock]);
            }

            if (notCarried.Count > 0)
                log($"Half converted activity {xBlock.ActivityName} '{xBlock.DisplayName}': {string.Join(", ", notCarried)} not carried");
            // The status is recorded before the children are converted, so the statistics receive
            // the activities in pre-order.
            statistics.Add(xBlock, notCarried.Count > 0 ? ConvertStatusEm.HalfConverted : ConvertStatusEm.Converted);

            Block block = NewBlock(map.Block, xBlock.DisplayName);
            foreach (var property in properties)
                block.Properties.Add(property.Key, property.Value);
            // An If needs Branch because ChildBlocks would pass through If.Then and If.Else and
            // merge both branches into one list.
            if (xBlock.ActivityName == "If")
            {
                block.Children.AddRange(ConvertList(Branch(xBlock, "If.Then")));
                block.Else.AddRange(ConvertList(Branch(xBlock, "If.Else")));
            }
            else
            {
                // Every other activity puts all of its nearest inner activities into Children; an
                // activity with none gets an empty list.
                block.Children.AddRange(ConvertList(xBlock.ChildBlocks));
            }
            return block;
        }

        /// <summary>
        /// Gathers the activities under every child element with that name, such as If.Then; a
        /// missing branch yields nothing.
        /// </summary>
        private static IEnumerable<XBlock> Branch(XBlock xBlock, string name) =>
            xBlock.Children.Where(c => c.ActivityName == name).SelectMany(c => c.ChildBlocks);

        /// <summary>
        /// A ToDo container for activities that were not converted, with their own child
        /// activities converted inside it.
        /// </summary>
        private Block ToDoOf(IReadOnlyList<XBlock> xBlocks)
        {
            // With IsOuterXmlAsToDoName the name is the activities' full XML, so it can be long.
            Block toDo = NewBlock("ToDo", string.Join("; ", xBlocks.Select(x => settings.IsOuterXmlAsToDoName ? x.Element.ToString() : x.DisplayName)));
            toDo.IsCollapsed = settings.IsCollapsedToDoContainers;
            // The Stop block is made before the children are converted, so it comes first and
            // takes the lower id.
            if (settings.IsAddStopForToDoContainers)
                toDo.Children.Add(NewBlock("Stop", "Stop"));
            foreach (XBlock xBlock in xBlocks)
                toDo.Children.AddRange(ConvertList(xBlock.ChildBlocks));
            return toDo;
        }
    }

    /// <summary>
    /// A node of the output tree; Properties hold the mapped attribute values under their Sherpa
    /// property names.
    /// </summary>
    private sealed class Block(int id, string type, string name)
    {
        public int Id => id;
        public string Type => type;
        public string Name => name;
        public Dictionary<string, string> Properties { get; } = new();
        /// <summary>
        /// The blocks inside a container; an If's Then.
        /// </summary>
        public List<Block> Children { get; } = new();
        /// <summary>
        /// An If's Else.
        /// </summary>
        public List<Block> Else { get; } = new();
        public bool IsCollapsed { get; set; }
        /// <summary>
        /// Set only by Arrange: 200 for each depth level and 80 for each row.
        /// </summary>
        public int X { get; set; }
        public int Y { get; set; }
    }

    /// <summary>
    /// A link from one block id to another through a named port: Next, True or False.
    /// </summary>
    private sealed record BlockLink(int From, string Port, int To);

    private sealed record Diagram(string Name, List<Block> Blocks)
    {
        /// <summary>
        /// Stays empty until the link stage fills it.
        /// </summary>
        public List<BlockLink> Links { get; } = new();
    }
}
