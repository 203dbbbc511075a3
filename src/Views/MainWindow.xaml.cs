/*
 * Hosts the application's page navigation and keeps its title and stored settings in step. The
 * title is rebuilt from a fixed prefix each time a page is navigated to or an UpdateTitleMessage
 * arrives, so whichever happens last sets the suffix. The window position is restored on load and
 * captured on close, and user settings are saved as soon as any of them changes.
 */
using SherpaCore;
using System.ComponentModel;
using System.Windows;
using System.Windows.Navigation;
using CommunityToolkit.Mvvm.Messaging;
using UiPathCnv.Infrastructure;
using UiPathCnv.Properties;
using Universal;

namespace UiPathCnv.Views;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : NavigationWindow
{
    public const string ReleaseDate = "2025.05.05";
    private const string mainTitle = "UIPath - DalroNo Converter (" + ReleaseDate + ")";
    public Uri StartPage { get; } = new Uri("MainPage.xaml", System.UriKind.Relative);

    #region [.ctor().]
    public MainWindow()
    {
        InitializeComponent();

        // Saves on every property change, so the Location assigned in Window_Closing is persisted
        // without a separate save at exit.
        Properties.Settings.Default.PropertyChanged += (s, e) => Settings.Default.Save();

        if (string.IsNullOrWhiteSpace(Properties.Settings.Default.MainToolboxXamlFile))
        {
            Properties.Settings.Default.MainToolboxXamlFile = AppData.DefaultMainToolboxXamlFilePath;
        }

        // The message value replaces the title suffix after " > ".
        WeakReferenceMessenger.Default.Register<UpdateTitleMessage>(this, (r, m) => Title = mainTitle + " > " + m.Value);
        DataContext = this;
    }
    #endregion [.ctor().]

    #region [.Events handlers.]
    private void Window_Loaded(object sender, RoutedEventArgs e) => WindowTools.RestoreLocationWithinScreen(this, Settings.Default.Location);
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (this.IsVisible)
        {
            Settings.Default.Location = WindowTools.SaveLocation(this);
        }
    }
    private void Window_Navigated(object sender, NavigationEventArgs e)
    {
        Title = mainTitle + " > " + ((System.Windows.Controls.Page)e.Content).Title;
    }
    #endregion [.Events handlers.]
}
