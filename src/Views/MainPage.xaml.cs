/*
 * Code-behind for a navigation page whose constructor only loads the content defined in its XAML.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using UiPathCnv.Properties;

namespace UiPathCnv.Views;

/// <summary>
/// MainPage.xaml
/// </summary>
public partial class MainPage : Page
{
    #region [.ctor().]
    public MainPage()
    {
        InitializeComponent();
    }
    #endregion [.ctor().]

}
