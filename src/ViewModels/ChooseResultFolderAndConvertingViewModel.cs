/*
 * Lets the user choose an output folder and then converts the project file named in
 * Settings.Default into that folder. The chosen folder is saved in Settings.Default.ResultFolder,
 * and CanConvert checks it against the project's own folder. ConvertCommand resets the four stage
 * indicators, creates a fresh cancellation, and runs the convertor on a background task. Stage
 * callbacks, navigation and messages are sent back to the UI thread through the dispatcher. On
 * success, the log plus statistics and the result path go to the "ResultPage" view. An error shows
 * a message box, a cancellation ends quietly, and in every case the title is updated and
 * IsConverting is cleared.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Helpers;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using UiPathCnv.Business;
using UiPathCnv.Business.Sherpa;
using UiPathCnv.Infrastructure;
using UiPathCnv.Models;
using UiPathCnv.Properties;
using UiPathCnv.Views;
using Universal.UI;
using Xceed.Wpf.Toolkit;
using Application = System.Windows.Application;
using MessageBox = Xceed.Wpf.Toolkit.MessageBox;

namespace UiPathCnv.ViewModels
{
    public class ChooseResultFolderAndConvertingViewModel : BaseViewModel<ChooseResultFolderAndConvertingViewModel>
    {
        private const string defaultTitle = "Сhoose result folder page";

        private readonly INavigationService _navigationService;
        private readonly IConvertor _convertor;

        /// <summary>
        /// A new instance replaces this at the start of every run, and it is null before the first
        /// one. CanCancel and CancelCommand read it.
        /// </summary>
        private ICancellation? _cancellation;

        /// <summary>
        /// The command lambdas read _navigationService and _convertor only when they are invoked,
        /// so assigning those fields at the end of the constructor still gives the commands their
        /// values.
        /// </summary>
        public ChooseResultFolderAndConvertingViewModel(
            INavigationService navigationService,
            IConvertor convertor)
        {
            Title = defaultTitle;

            SetSherpaProjectFolderCommand = new RelayCommand(() =>
            {
                using FolderBrowserDialog dialog = new();

                // The dialog opens at a folder derived from the saved result folder. If the user
                // dismisses the dialog, the setting stays as it was.
                dialog.SelectedPath = FileHelper.GetInitialFolderForFolder(Settings.Default.ResultFolder);

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Settings.Default.ResultFolder = dialog.SelectedPath;
                    // CanConvert depends on ResultFolder, so bindings must be told to re-read it
                    // after the setting changes.
                    OnPropertyChanged(nameof(CanConvert));
                }
            });
            BackCommand = new RelayCommand(() => _navigationService.GoBack());
            ConvertCommand = new RelayCommand(() =>
            {
                // Reset all four stage indicators so a repeated run does not start with the
                // previous run's Done states.
                ConvertStage = LinkStage = ArrangementStage = SaveStage = StageEm.Inactive;

                // The callback given to Create throws OperationCanceledException. If that
                // exception leaves Convert, the empty catch below ends the run without an error
                // box, and the finally block still runs.
                _cancellation = ICancellation.Create(() =>
                {
                    throw new OperationCanceledException();
                });
                // Raised because CanCancel has just become true: a new cancellation exists and has
                // not been requested.
                OnPropertyChanged(nameof(CanCancel));

                IsConverting = true;

                WeakReferenceMessenger.Default.Send(new UpdateTitleMessage("Converting"));

                // Convert runs on a background task so the UI thread stays free. Stage,
                // navigation, message and message-box updates go through Dispatcher.Invoke, which
                // blocks the task until the UI thread has run them.
                Task.Factory.StartNew(() =>
                {
                    Stopwatch sw = Stopwatch.StartNew();

                    try
                    {
                        // Collects lines from the convertor's log delegate, adding a newline after
                        // each message. The summary and statistics are appended after Convert
                        // returns.
                        string logText = string.Empty;

                        // One start/end pair per stage, in the order convert, link, arrangement,
                        // save. Each callback only flips its own stage between Working and Done
                        // on the UI thread.
                        IProgessCallback progessCallback = new ProgessCallback(
                            new StartEndCallback(
                                () => Application.Current.Dispatcher.Invoke(() => ConvertStage = StageEm.Working),
                                () => Application.Current.Dispatcher.Invoke(() => ConvertStage = StageEm.Done)
                            ),
                            new StartEndCallback(
                                () => Application.Current.Dispatcher.Invoke(() => LinkStage = StageEm.Working),
                                () => Application.Current.Dispatcher.Invoke(() => LinkStage = StageEm.Done)
                            ),
                            new StartEndCallback(
                                () => Application.Current.Dispatcher.Invoke(() => ArrangementStage = StageEm.Working),
                                () => Application.Current.Dispatcher.Invoke(() => ArrangementStage = StageEm.Done)
                            ),
                            new StartEndCallback(
                                () => Application.Current.Dispatcher.Invoke(() => SaveStage = StageEm.Working),
                                () => Application.Current.Dispatcher.Invoke(() => SaveStage = StageEm.Done)
                            )
                        );
                        ConvertSettings settings = new ConvertSettings(
                            Settings.Default.IsCleanProjectResultFolder,
                            Settings.Default.IsCollapsedToDoContainers,
                            Settings.Default.IsAddStopForToDoContainers,
                            Settings.Default.IsOuterXmlAsToDoName,
                            Settings.Default.MinToDoActivitiesCount
                        );
                        // The convertor fills this during the run, and ToText turns it into the
                        // statistics section of the log.
                        ConvertStatistics statistics = new ConvertStatistics();

                        ConvertResult result = _convertor.Convert(
                            Settings.Default.UIPathProjectFile,
                            Settings.Default.ResultFolder,
                            settings,
                            (string messageToLog) => logText += messageToLog + Environment.NewLine,
                            _cancellation,
                            progessCallback,
                            statistics);

                        // File.Exists returns false for a null path, so Explorer opens only when
                        // the result names a project file that exists.
                        if (Settings.Default.IsOpenFolderAfterConvert
                            && File.Exists(result.SherpaProjectFilePath))
                        {
                            Explorer.OpenFolderAndSelectItem(result.SherpaProjectFilePath!);
                        }

                        // The elapsed time is formatted as hours, minutes and seconds, so a run of
                        // 75 seconds is written as 00:01:15.
                        logText += Environment.NewLine + "Done! Elapsed time: " + sw.Elapsed.ToString(@"hh\:mm\:ss") + ".";
                        logText += Environment.NewLine.Replicate(2) + "-----------------" + Environment.NewLine.Replicate(2);
                        logText += "Statistics:" + Environment.NewLine.Replicate(2);
                        logText += statistics.ToText();

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // Within one UI-thread call, navigation to the result view happens
                            // first, and the message carrying the log and project path follows it.
                            _navigationService.NavigateToView("ResultPage");
                            WeakReferenceMessenger.Default.Send(new ConvertResultMessage((logText, result.SherpaProjectFilePath!)));
                        });
                    }
                    catch (OperationCanceledException) { }
                    catch (Exception x)
                    {
                        // Any other failure shows the full exception text, stack trace included,
                        // in a modal box owned by the main window. There is no navigation on this
                        // path, so the user stays on this page.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            MessageBox.Show(Application.Current.MainWindow, x.ToString(), "Convert error",
                                MessageBoxButton.OK, MessageBoxImage.Error);
                        });
                    }
                    finally
                    {
                        // Runs on success, error and cancellation alike, so the title always moves
                        // off "Converting" and IsConverting is cleared for the next run.
                        sw.Stop();

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            WeakReferenceMessenger.Default.Send(new UpdateTitleMessage("Results page"));
                        });

                        IsConverting = false;
                    }
                });
            });
            // Requests cancellation on the current run's object and refreshes CanCancel. It does
            // not wait for the background task to finish.
            CancelCommand = new RelayCommand(() =>
            {
                _cancellation!.Cancel();

                // Re-raised so bindings re-read CanCancel, which becomes false once the
                // cancellation reports IsCancellationRequested.
                OnPropertyChanged(nameof(CanCancel));
            });
            _navigationService = navigationService;
            _convertor = convertor;
        }

        public string Title { get; }

        private bool _hasErrorSherpaProjectFolder;
        public bool HasErrorSherpaProjectFolder
        {
            get => _hasErrorSherpaProjectFolder;
            set
            {
                // Equal values return early, so no notification fires when the value has not
                // changed.
                if (_hasErrorSherpaProjectFolder == value)
                    return;
                _hasErrorSherpaProjectFolder = value;
                // CanConvert is derived from this flag, so both names are raised on each real
                // change.
                OnPropertyChanged(nameof(CanConvert));
                OnPropertyChanged(nameof(HasErrorSherpaProjectFolder));
            }
        }

        /// <summary>
        /// True only when no folder error is flagged and the result folder differs from the folder
        /// that holds the project file, with both compared after FileHelper.NormalizePath. For a
        /// project file C:\proj\project.json, GetDirectoryName gives C:\proj, and a result folder
        /// that normalizes to the same value disables conversion.
        /// </summary>
        public bool CanConvert =>
            !HasErrorSherpaProjectFolder
            && FileHelper.NormalizePath(Settings.Default.ResultFolder)
            != FileHelper.NormalizePath(Path.GetDirectoryName(Settings.Default.UIPathProjectFile)!);

        public IRelayCommand SetSherpaProjectFolderCommand { get; }
        public IRelayCommand BackCommand { get; }
        public IRelayCommand ConvertCommand { get; }

        /// <summary>
        /// False before the first run, because no cancellation exists yet, and false again once
        /// cancellation has been requested.
        /// </summary>
        public bool CanCancel => _cancellation is not null && !_cancellation.IsCancellationRequested;

        private bool _isConverting;
        public bool IsConverting
        {
            get => _isConverting;
            // Only the convert command sets this: true as a run starts, and false in its finally
            // block.
            private set
            {
                if (_isConverting == value)
                    return;
                _isConverting = value;
                OnPropertyChanged(nameof(IsConverting));
            }
        }

        /// <summary>
        /// The four stage fields start as Inactive. Each has a private setter driven by the convert
        /// command's reset and its progress callbacks, and an unchanged value raises no
        /// notification.
        /// </summary>
        private StageEm _convertStage = StageEm.Inactive;
        public StageEm ConvertStage
        {
            get => _convertStage;
            private set
            {
                if (_convertStage == value)
                    return;
                _convertStage = value;
                OnPropertyChanged(nameof(ConvertStage));
            }
        }

        private StageEm _linkStage = StageEm.Inactive;
        public StageEm LinkStage
        {
            get => _linkStage;
            private set
            {
                if (_linkStage == value)
                    return;
                _linkStage = value;
                OnPropertyChanged(nameof(LinkStage));
            }
        }

        private StageEm _arrangementStage = StageEm.Inactive;
        public StageEm ArrangementStage
        {
            get => _arrangementStage;
            private set
            {
                if (_arrangementStage == value)
                    return;
                _arrangementStage = value;
                OnPropertyChanged(nameof(ArrangementStage));
            }
        }

        private StageEm _saveStage = StageEm.Inactive;
        public StageEm SaveStage
        {
            get => _saveStage;
            private set
            {
                if (_saveStage == value)
                    return;
                _saveStage = value;
                OnPropertyChanged(nameof(SaveStage));
            }
        }

        public IRelayCommand CancelCommand { get; }
    }
}
