using System.Windows.Controls;

namespace UiPathCnv.Utils;

public static class TreeViewExtensions
{
    /// <summary>
    /// Expands or collapses every item below the tree view or item whose container is made.
    /// </summary>
    public static void SetExpansion(this ItemsControl itemsControl, bool isExpanded)
    {
        foreach (object item in itemsControl.Items)
        {
            if (itemsControl.ItemContainerGenerator.ContainerFromItem(item) is TreeViewItem treeViewItem)
            {
                treeViewItem.SetExpansion(isExpanded);
                treeViewItem.IsExpanded = isExpanded;
            }
        }
    }
}
