/*
 * Code-behind for the options panel whose constructor only loads the content defined in its XAML
 * markup.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using UiPathCnv.Properties;

namespace UiPathCnv.Views;

/// <summary>
/// Interaction logic for OptionsControl.xaml
/// </summary>
public partial class OptionsControl : UserControl
{
    #region [.ctor().]
    public OptionsControl()
    {
        InitializeComponent();
    }
    #endregion [.ctor().]

}
