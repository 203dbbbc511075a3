/*
 * Code-behind that loads the page layout and copies the project-file field's validation state into
 * the view model's HasErrorUIPathProjectFile.
 */
using System.Windows;
using System.Windows.Controls;
using UiPathCnv.ViewModels;

namespace UiPathCnv.Views;

/// <summary>
/// ChooseUIPathProjectPage.xaml
/// </summary>
public partial class ChooseUIPathProjectPage : Page
{
    #region [.ctor().]
    /// <summary>
    /// Loads the layout declared in ChooseUIPathProjectPage.xaml.
    /// </summary>
    public ChooseUIPathProjectPage()
    {
        InitializeComponent();
    }
    #endregion [.ctor().]

    #region [.Events handlers.]
    /// <summary>
    /// GetHasError reads the field's current state, so the flag stays true while any error remains.
    /// The DataContext must be a ChooseUIPathProjectViewModel, or the cast throws.
    /// </summary>
    private void UIPathProjectFile_Error(object sender, ValidationErrorEventArgs e) =>
        ((ChooseUIPathProjectViewModel)DataContext).HasErrorUIPathProjectFile = Validation.GetHasError((DependencyObject)sender);
    #endregion [.Events handlers.]
}
