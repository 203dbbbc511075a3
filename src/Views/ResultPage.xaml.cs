/*
 * Code-behind for a navigation page whose constructor only loads the content defined in its XAML.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using UiPathCnv.Properties;

namespace UiPathCnv.Views;

/// <summary>
/// ResultPage.xaml
/// </summary>
public partial class ResultPage : Page
{
    #region [.ctor().]
    public ResultPage()
    {
        InitializeComponent();
    }
    #endregion [.ctor().]

}
