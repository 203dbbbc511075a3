using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using UiPathCnv.Properties;

namespace UiPathCnv.Views;

/// <summary>
/// ConvertControl.xaml
/// </summary>
public partial class ConvertControl : UserControl
{
    #region [.ctor().]
    /// <summary>
    /// Loads the layout declared in ConvertControl.xaml.
    /// </summary>
    public ConvertControl()
    {
        InitializeComponent();
    }
    #endregion [.ctor().]
}
