/*
 * Code-behind that loads the page layout and copies the result-folder field's validation state
 * into the view model's HasErrorSherpaProjectFolder.
 */
using System.Windows;
using System.Windows.Controls;
using UiPathCnv.ViewModels;

namespace UiPathCnv.Views;

/// <summary>
/// ChooseResultFolderPage.xaml
/// </summary>
public partial class ChooseResultFolderPage : Page
{
    #region [.ctor().]
    /// <summary>
    /// Loads the layout declared in ChooseResultFolderPage.xaml.
    /// </summary>
    public ChooseResultFolderPage()
    {
        InitializeComponent();
    }
    #endregion [.ctor().]

    #region [.Events handlers.]
    /// <summary>
    /// GetHasError reads the field's current state, so the flag clears only after every validation
    /// error is removed. The DataContext must be a ChooseResultFolderAndConvertingViewModel, or the
    /// cast throws.
    /// </summary>
    private void ResultFolder_Error(object sender, ValidationErrorEventArgs e) =>
        ((ChooseResultFolderAndConvertingViewModel)DataContext).HasErrorSherpaProjectFolder = Validation.GetHasError((DependencyObject)sender);
    #endregion [.Events handlers.]
}
