using System.Xml.Linq;

namespace UiPathCnv.Business.UiPath.Models;

/// <summary>
/// A node of a workflow's syntax tree: one XML element of the workflow.
/// </summary>
public class XBlock
{
    public XBlock(XElement element, string? displayName = null)
    {
        Element = element;
        DisplayName = displayName ?? (string?)element.Attribute("DisplayName") ?? "";
        Children = element.Elements().Select(e => new XBlock(e)).ToList();
    }

    public XElement Element { get; }

    /// <summary>
    /// The element's local name, such as Sequence or If.Then.
    /// </summary>
    public string ActivityName => Element.Name.LocalName;

    public string DisplayName { get; }

    /// <summary>
    /// True for an activity: an element with a DisplayName attribute.
    /// </summary>
    public bool IsBlock => Element.Attribute("DisplayName") != null;

    public IReadOnlyList<XBlock> Children { get; }

    /// <summary>
    /// The nearest activities below this node, in their order.
    /// </summary>
    public IEnumerable<XBlock> ChildBlocks => Children.SelectMany(c => c.IsBlock ? new[] { c } : c.ChildBlocks);

    /// <summary>
    /// This node and every node below it.
    /// </summary>
    public IEnumerable<XBlock> DescendantsAndSelf => Children.SelectMany(c => c.DescendantsAndSelf).Prepend(this);
}
