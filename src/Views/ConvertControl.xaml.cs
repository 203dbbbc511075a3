/*
 * Code-behind for the conversion panel that copies the WPF validation state of two input fields
 * into flags on its ConvertViewModel.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using UiPathCnv.Properties;
using UiPathCnv.ViewModels;

namespace UiPathCnv.Views;

/// <summary>
/// ConvertControl.xaml
/// </summary>
public partial class ConvertControl : UserControl
{
    #region [.ctor().]
    public ConvertControl()
    {
        InitializeComponent();
    }
    #endregion [.ctor().]

    #region [.Events handlers.]
    /// <summary>
    /// Reads the field's current HasError rather than the event's Action, so the flag stays right
    /// when one error is removed while another remains; the cast requires DataContext to be a
    /// ConvertViewModel.
    /// </summary>
    private void UIPathProjectFile_Error(object sender, ValidationErrorEventArgs e) =>
        ((ConvertViewModel)DataContext).HasErrorUIPathProjectFile = Validation.GetHasError((DependencyObject)sender);

    private void ResultFolder_Error(object sender, ValidationErrorEventArgs e) =>
        ((ConvertViewModel)DataContext).HasErrorSherpaProjectFolder = Validation.GetHasError((DependencyObject)sender);
    #endregion [.Events handlers.]
}
