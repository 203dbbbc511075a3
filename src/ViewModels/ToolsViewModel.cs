/*
 * Developer tools page. Three commands ask CsClassesCreater to build C# class text for blocks,
 * properties or connections, copy that text to the clipboard and beep when done. A fourth command
 * runs ActualResearch.UiPathXmlTest1 on the main toolbox XAML file and the chosen project file.
 * Each command catches any exception and shows the text from ToStringWithInners in an error box
 * owned by the main window, so a failure never reaches the caller. CanCreateCsClasses reports
 * whether the toolbox XAML file exists under the app data folder.
 */
using CommunityToolkit.Mvvm.Input;
using Helpers;
using SherpaCore;
using System;
using System.IO;
using System.Windows;
using UiPathCnv.Business.Research;
using UiPathCnv.Properties;
using Universal.UI;
using Xceed.Wpf.Toolkit;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace UiPathCnv.ViewModels
{
    public class ToolsViewModel : BaseViewModel<ToolsViewModel>
    {
        private readonly CsClassesCreater _csClassesCreater;

        public ToolsViewModel(CsClassesCreater csClassesCreater)
        {
            // The lambda reads _csClassesCreater only when the command runs. The field is assigned
            // at the end of the constructor, before any command can run.
            CreateBlocksCsClassesCommand = new RelayCommand(() =>
            {
                try
                {
                    string bufferText = _csClassesCreater.CreateBlocksClasses();
                    // Replaces the current clipboard content. A clipboard failure also lands in
                    // the catch below.
                    Clipboard.SetDataObject(bufferText);

                    // The beep comes only after the text has reached the clipboard.
                    finishMessage();
                }
                catch (Exception e)
                {
                    MessageBox.Show(
                        Application.Current.MainWindow, e.ToStringWithInners(),
                        "Error",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            });

            CreatePropertiesCsClassesCommand = new RelayCommand(() =>
            {
                try
                {
                    string bufferText = _csClassesCreater.CreatePropertiesClasses();
                    Clipboard.SetDataObject(bufferText);

                    finishMessage();
                }
                catch (Exception e)
                {
                    MessageBox.Show(
                        Application.Current.MainWindow, e.ToStringWithInners(),
                        "Error",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            });

            CreateConnectionsCsClassesCommand = new RelayCommand(() =>
            {
                try
                {
                    string bufferText = _csClassesCreater.CreateConnectionsClasses();
                    Clipboard.SetDataObject(bufferText);

                    finishMessage();
                }
                catch (Exception e)
                {
                    MessageBox.Show(
                        Application.Current.MainWindow, e.ToStringWithInners(),
                        "Error",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            });

            ActualTestCommand = new RelayCommand(() =>
            {
                try
                {
                    // A relative setting, such as the default app_data path or the file chosen on
                    // the options page, resolves against the app data folder.
                    string sourceToolBoxXamlPath = Path.Combine(AppData.AppDatasFolder, Settings.Default.MainToolboxXamlFile);
                    // Passed by ref, so UiPathXmlTest1 may change it. Any new value stays in this
                    // local and is not saved back to the settings.
                    string destProjectJsonPath = Settings.Default.UIPathProjectFile;
                    ActualResearch.UiPathXmlTest1(sourceToolBoxXamlPath, ref destProjectJsonPath);
                }
                catch (Exception e)
                {
                    MessageBox.Show(
                        Application.Current.MainWindow, e.ToStringWithInners(),
                        "Error",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            });



            // This must stay inside the constructor, because the command lambdas above rely on the
            // field being set before they run.
            _csClassesCreater = csClassesCreater;
        }

        /// <summary>
        /// Builds the same path as ActualTestCommand and checks the disk again on every read. This
        /// class raises no change notification for it.
        /// </summary>
        public bool CanCreateCsClasses => File.Exists(Path.Combine(AppData.AppDatasFolder, Settings.Default.MainToolboxXamlFile));

        /// <summary>
        /// Beeps at 500 Hz for 200 ms.
        /// </summary>
        private static void finishMessage() => Console.Beep(500, 200);

        public IRelayCommand CreateBlocksCsClassesCommand { get; }

        public IRelayCommand CreatePropertiesCsClassesCommand { get; }

        public IRelayCommand CreateConnectionsCsClassesCommand { get; }

        public IRelayCommand ActualTestCommand { get; }
    }
}
