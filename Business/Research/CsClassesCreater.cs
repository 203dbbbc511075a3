using System.Text;
using System.Xml.Linq;

namespace UiPathCnv.Business.Research;

/// <summary>
/// Makes C# classes for the blocks, properties and connections of the toolbox file.
/// </summary>
/// <param name="mainToolboxXamlFile">Gives the toolbox file's path at the time a class text is made.</param>
public class CsClassesCreater(Func<string> mainToolboxXamlFile)
{
    /// <summary>
    /// A class for each block, with a member for each of its properties and connections.
    /// </summary>
    public string CreateBlocksClasses() =>
        Classes(LoadBlocks(), block => block.Attribute("Name")!.Value + "Block",
                block => block.Elements().Select(e => $"public {e.Attribute("Name")!.Value}{e.Name.LocalName} {e.Attribute("Name")!.Value} {{ get; set; }} = new();"));

    /// <summary>
    /// A class for each distinct property, holding a value of its type.
    /// </summary>
    public string CreatePropertiesClasses() =>
        Classes(Distinct("Property"), property => property.Attribute("Name")!.Value + "Property",
                property => [$"public {property.Attribute("Type")!.Value} Value {{ get; set; }} = default!;"]);

    /// <summary>
    /// A class for each distinct connection, holding the block it leads to.
    /// </summary>
    public string CreateConnectionsClasses() =>
        Classes(Distinct("Connection"), connection => connection.Attribute("Name")!.Value + "Connection",
                connection => ["public object? Target { get; set; }"]);

    private IEnumerable<XElement> LoadBlocks() => LoadBlocks(mainToolboxXamlFile());

    /// <summary>
    /// The Block elements of a toolbox file.
    /// </summary>
    internal static IEnumerable<XElement> LoadBlocks(string toolboxFile) => XDocument.Load(toolboxFile).Root!.Elements("Block");

    private IEnumerable<XElement> Distinct(string kind) =>
        LoadBlocks().Elements(kind).DistinctBy(e => e.Attribute("Name")!.Value);

    private static string Classes(IEnumerable<XElement> elements, Func<XElement, string> className, Func<XElement, IEnumerable<string>> members)
    {
        StringBuilder sb = new StringBuilder();
        foreach (XElement element in elements)
        {
            sb.AppendLine($"public class {className(element)}").AppendLine("{");
            foreach (string member in members(element))
                sb.AppendLine("    " + member);
            sb.AppendLine("}").AppendLine();
        }
        return sb.ToString();
    }
}
