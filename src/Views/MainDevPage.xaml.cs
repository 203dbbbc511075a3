/*
 * Code-behind for a navigation page whose constructor only loads the content defined in its XAML.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using UiPathCnv.Properties;

namespace UiPathCnv.Views;

/// <summary>
/// MainDevPage.xaml
/// </summary>
public partial class MainDevPage : Page
{
    #region [.ctor().]

    public MainDevPage()
    {
        InitializeComponent();
    }
    #endregion [.ctor().]

}
