/*
 * Drives a conversion screen: the user picks a project JSON file and an output folder, both kept
 * in application settings, then the injected convertor runs on a background task. Four stage
 * properties move from Inactive to Working to Done through progress callbacks that are marshalled
 * to the UI dispatcher. The log text grows from convertor messages and ends with a timing line and
 * a statistics summary. A cancellation object created for each run backs both CanCancel and the
 * cancel command. CanConvert combines the two error flags with a check that the output folder
 * differs from the project file's folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using UiPathCnv.Business.Sherpa;
using UiPathCnv.Models;
using UiPathCnv.Utils;
using UiPathCnv.Views;
using CommunityToolkit.Mvvm.Input;
using Helpers;
using UiPathCnv;
using UiPathCnv.Business;
using UiPathCnv.Business.UiPath.Models;
using UiPathCnv.Properties;
using Settings = UiPathCnv.Properties.Settings;
using System.IO;
using Universal.UI;
using System.Windows;
using System.Windows.Controls;

namespace UiPathCnv.ViewModels
{
    public class ConvertViewModel : BaseViewModel<ConvertViewModel>
    {
        /// <summary>
        /// Assigned at the end of the constructor; the command lambdas read it only when they run,
        /// so that order does no harm.
        /// </summary>
        private readonly IConvertor _convertor;
        /// <summary>
        /// Set through the public property; while true, CanConvert is false.
        /// </summary>
        private bool _hasErrorUIPathProjectFile;
        private bool _hasErrorSherpaProjectFolder;
        private string _logText;
        private IEnumerable<XBlock> _syntaxTree;
        /// <summary>
        /// Null until the first run, which keeps CanCancel false; each ConvertCommand run replaces
        /// it.
        /// </summary>
        private Helpers.ICancellation? _cancellation;
        private bool _isConverting;
        private StageEm _convertStage;
        private StageEm _linkStage;
        private StageEm _arrangementStage;
        private StageEm _saveStage;

        public ConvertViewModel(IConvertor convertor)
        {
            _logText = string.Empty;
            _syntaxTree = new List<XBlock>();
            SetUIPathProjectFileCommand = new RelayCommand(() => //нов push-бутон, който извиква кода в скобите, когато се натисне
            {
                // The dialog opens in a folder derived from the last chosen project file.
                var dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.InitialDirectory = FileHelper.GetInitialFolderForFile(Settings.Default.UIPathProjectFile);
                dlg.DefaultExt = ".json";
                dlg.Filter = "UIPath project (.json)|*.json";
                if (dlg.ShowDialog() == true)
                {
                    // The choice is saved to settings, and CanConvert is raised because it
                    // compares this file's folder with the output folder.
                    Settings.Default.UIPathProjectFile = dlg.FileName;
                    OnPropertyChanged(nameof(CanConvert));
                }
            });
            SetSherpaProjectFolderCommand = new RelayCommand(() =>
            {
                using var fbd = new System.Windows.Forms.FolderBrowserDialog();
                // The dialog starts from a folder derived from the previous output folder.
                fbd.SelectedPath = FileHelper.GetInitialFolderForFolder(Settings.Default.ResultFolder);
                if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Settings.Default.ResultFolder = fbd.SelectedPath;
                    OnPropertyChanged(nameof(CanConvert));
                }
            });
            ExpandAllCommand = new RelayCommand<TreeView>(tv =>
            {
                // ContainerFromItem returns null for items whose containers are not generated yet,
                // and the null-conditional call skips those; each found top-level item then
                // expands its whole subtree.
                foreach (var item in tv.Items)
                {
                    (tv.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem)?
                       .ExpandSubtree();
                }
            });
            CollapseAllCommand = new RelayCommand<TreeView>(tv =>
            {
                tv.SetExpansion(false);
            });
            ConvertCommand = new RelayCommand(() =>
            {
                // Every run starts with all four stage indicators reset, so a finished or
                // cancelled earlier run leaves no Done or Working marks behind.
                ConvertStage = LinkStage = ArrangementStage = SaveStage = StageEm.Inactive;
                // The supplied action throws OperationCanceledException, and the empty catch below
                // ends a cancelled run without an error box.
                _cancellation = ICancellation.Create(() => throw new OperationCanceledException());
                // CanCancel depends on the new _cancellation, so the binding has to be told to
                // re-read it.
                OnPropertyChanged(nameof(CanCancel));
                IsConverting = true;
                Task.Factory.StartNew(() => //трябва да се изпълнява паралелно (заради бутона за отказване)
                {
                    // The timer measures the whole run, including saving, for the elapsed-time
                    // line in the log.
                    var stopwatch = Stopwatch.StartNew();
                    try
                    {
                        LogText = string.Empty;
                        // The four start/end pairs follow the order convert, link, arrangement,
                        // save. Each one sets its stage through Dispatcher.Invoke, which blocks
                        // the worker until the UI thread has applied the change.
                        var progessCallback = new ProgessCallback(
                            new StartEndCallback(() => App.Current.Dispatcher.Invoke(() =>ConvertStage = StageEm.Working),
                                                 () => App.Current.Dispatcher.Invoke(() =>ConvertStage = StageEm.Done)),
                            new StartEndCallback(() => App.Current.Dispatcher.Invoke(() =>LinkStage = StageEm.Working),
                                                 () => App.Current.Dispatcher.Invoke(() =>LinkStage = StageEm.Done)),
                            new StartEndCallback(() => App.Current.Dispatcher.Invoke(() =>ArrangementStage = StageEm.Working),
                                                 () => App.Current.Dispatcher.Invoke(() =>ArrangementStage = StageEm.Done)),
                            new StartEndCallback(() => App.Current.Dispatcher.Invoke(() =>SaveStage = StageEm.Working),
                                                 () => App.Current.Dispatcher.Invoke(() =>SaveStage = StageEm.Done)));
                        // Setting values are read once here; bools and an int are copied, so
                        // changes to settings during the run do not reach the convertor.
                        ConvertSettings convertSettings = new(Settings.Default.IsCleanProjectResultFolder,
                            Settings.Default.IsCollapsedToDoContainers,
                            Settings.Default.IsAddStopForToDoContainers,
                            Settings.Default.IsOuterXmlAsToDoName,
                            Settings.Default.MinToDoActivitiesCount);
                        // The convertor fills this object, and its text is appended to the log
                        // after a successful run.
                        ConvertStatistics stats = new();

                        // Runs synchronously on this worker thread; every message the convertor
                        // logs is appended to LogText as its own line.
                        var result = _convertor.Convert(Settings.Default.UIPathProjectFile, Settings.Default.ResultFolder, convertSettings,
                            messageToLog => LogText += messageToLog + Environment.NewLine, _cancellation,
                            progessCallback, stats);
                        // SyntaxTree is replaced on the UI thread so that the bound tree view
                        // refreshes.
                        App.Current.Dispatcher.Invoke(() => SyntaxTree = result.SyntaxTree);
                        // The folder is opened only when the setting is on and the result file
                        // actually exists.
                        if (Settings.Default.IsOpenFolderAfterConvert && File.Exists(result.SherpaProjectFilePath))
                        {
                            Explorer.OpenFolderAndSelectItem(result.SherpaProjectFilePath);
                        }
                        // For example, 75 seconds elapsed is formatted as 00:01:15.
                        LogText += Environment.NewLine + "Done! Elapsed time: " + stopwatch.Elapsed.ToString(@"hh\:mm\:ss") + ".";
                        LogText += Environment.NewLine.Replicate(2) + "-----------------" + Environment.NewLine.Replicate(2);
                        LogText += "Statistics:" + Environment.NewLine.Replicate(2);
                        LogText += stats.ToText();
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception ex)
                    {
                        // The full exception text is shown in a modal box owned by the main
                        // window, marshalled to the UI thread.
                        App.Current.Dispatcher.Invoke(() =>
                           Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, ex.ToString(), "Convert error", MessageBoxButton.OK, MessageBoxImage.Error));
                    }
                    finally
                    {
                        stopwatch.Stop();
                        // The finally block runs on success, cancellation and error alike, so
                        // IsConverting is cleared on every exit path of the try.
                        IsConverting = false;
                    }

                }); //старт на нова задача 
            });
            // Initial stage values for display before the first run.
            _convertStage = StageEm.Inactive;
            _linkStage = StageEm.Inactive;
            _arrangementStage = StageEm.Inactive;
            _saveStage = StageEm.Inactive;
            CancelCommand = new RelayCommand(() =>
            {
                // Before the first run _cancellation is null, so cancelling does nothing;
                // afterwards CanCancel is re-raised so the binding reflects the request.
                _cancellation?.Cancel();
                OnPropertyChanged(nameof(CanCancel));
            });
            _convertor = convertor;
        }

        /// <summary>
        /// Changing this flag re-raises CanConvert as well as itself.
        /// </summary>
        public bool HasErrorUIPathProjectFile { get => _hasErrorUIPathProjectFile;
            set { if (_hasErrorUIPathProjectFile == value) return;
                _hasErrorUIPathProjectFile = value;
                OnPropertyChanged(nameof(CanConvert)); OnPropertyChanged(nameof(HasErrorUIPathProjectFile)); } }

        public bool HasErrorSherpaProjectFolder {  get => _hasErrorSherpaProjectFolder;
            set { if (_hasErrorSherpaProjectFolder == value) return;
                _hasErrorSherpaProjectFolder = value;
                OnPropertyChanged(nameof(CanConvert)); OnPropertyChanged(nameof(HasErrorSherpaProjectFolder)); } }

        /// <summary>
        /// With a project file at C:\p\proj.json and an output folder of C:\p, both sides match
        /// after NormalizePath, so CanConvert is false. An unset project path gives a null
        /// directory, which is compared as an empty string.
        /// </summary>
        public bool CanConvert => !(HasErrorUIPathProjectFile || HasErrorSherpaProjectFolder)
            && FileHelper.NormalizePath(Settings.Default.ResultFolder) != FileHelper.NormalizePath(Path.GetDirectoryName(Settings.Default.UIPathProjectFile) ?? "");

        public string LogText { get => _logText;
            // An ordinal comparison skips the notification when the text is unchanged.
            set { if (string.Equals(_logText, value, StringComparison.Ordinal)) return;
                _logText = value;
                OnPropertyChanged(nameof(LogText)); } }

        /// <summary>
        /// Private setter; it is changed only after a conversion run, on the UI thread.
        /// </summary>
        public IEnumerable<XBlock> SyntaxTree { get => _syntaxTree; private set { if (Equals(_syntaxTree, value)) return;
                _syntaxTree = value;
                OnPropertyChanged(nameof(SyntaxTree)); } }

        public CommunityToolkit.Mvvm.Input.IRelayCommand SetUIPathProjectFileCommand { get; }
        public CommunityToolkit.Mvvm.Input.IRelayCommand SetSherpaProjectFolderCommand { get; }
        public CommunityToolkit.Mvvm.Input.IRelayCommand ExpandAllCommand { get; }
        public CommunityToolkit.Mvvm.Input.IRelayCommand CollapseAllCommand { get; }
        public CommunityToolkit.Mvvm.Input.IRelayCommand ConvertCommand { get; }
        /// <summary>Indicates at runtime whether the process can be stopped.</summary>
        public bool CanCancel => _cancellation is not null && !_cancellation.IsCancellationRequested;
        /// <summary>
        /// Set to true on the UI thread when a run starts, and set to false in the worker's finally
        /// block.
        /// </summary>
        public bool IsConverting { get => _isConverting;
            private set { if (_isConverting == value) return;
                _isConverting = value;
                OnPropertyChanged(nameof(IsConverting)); } }
        /// <summary>
        /// The stage setters are private; only the reset at the start of a run and the progress
        /// callbacks change them.
        /// </summary>
        public StageEm ConvertStage { get => _convertStage; private set { if (_convertStage == value) return;
                _convertStage = value;
                OnPropertyChanged(nameof(ConvertStage)); } }
        public StageEm LinkStage { get => _linkStage; private set { if (_linkStage == value) return;
                _linkStage = value;
                OnPropertyChanged(nameof(LinkStage)); } }
        public StageEm ArrangementStage { get => _arrangementStage; private set { if (_arrangementStage == value) return;
                _arrangementStage = value;
                OnPropertyChanged(nameof(ArrangementStage)); } }
        public StageEm SaveStage { get => _saveStage; private set { if (_saveStage == value) return;
                _saveStage = value;
                OnPropertyChanged(nameof(SaveStage)); } }
        public CommunityToolkit.Mvvm.Input.IRelayCommand CancelCommand { get; }
    }
}
