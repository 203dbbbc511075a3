/*
 * Code-behind for the tools panel whose constructor only loads the content defined in its XAML
 * markup.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using UiPathCnv.Properties;

namespace UiPathCnv.Views;

/// <summary>
/// Interaction logic for ToolsControl.xaml
/// </summary>
public partial class ToolsControl : UserControl
{
    #region [.ctor().]
    public ToolsControl()
    {
        InitializeComponent();
    }
    #endregion [.ctor().]

}
