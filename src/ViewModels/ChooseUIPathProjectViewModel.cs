/*
 * Drives a page where the user picks a UiPath project JSON file, moves back or forward through the
 * navigation service, and collects statistics on that project in the background.
 * CollectStatisticsCommand creates a new cancellation object, sets IsConverting, and runs the
 * convertor on a worker task that gathers its log lines into one string. On success it switches to
 * the UI thread, navigates to the result page and sends the log and the project folder name as a
 * message. CancelCommand cancels the shared cancellation object, and CanCollectStatistics and
 * CanCancel are recomputed from the error flag, the converting flag and that object.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Extensions.DependencyInjection;

using UiPathCnv.Business.Sherpa;

using Helpers;
using UiPathCnv.Infrastructure;
using UiPathCnv.Models;

using Universal.UI;

namespace UiPathCnv.ViewModels
{
  public class ChooseUIPathProjectViewModel : BaseViewModel<ChooseUIPathProjectViewModel>
  {
    private readonly UiPathCnv.Infrastructure.INavigationService _navigationService;
    private readonly UiPathCnv.Business.Sherpa.IConvertor _convertor;
    private bool hasErrorUIPathProjectFile;
    private ICancellation _cancellation;
    private bool isConverting;
    public ChooseUIPathProjectViewModel(UiPathCnv.Infrastructure.INavigationService navigationService,
                                            UiPathCnv.Business.Sherpa.IConvertor convertor)
    {
      SetUIPathProjectFileCommand = new RelayCommand(() =>
      {
        // The dialog opens in a folder derived from the last chosen file, so reopening it starts
        // where the user left off.
        Microsoft.Win32.OpenFileDialog dialog = new()
        {
          InitialDirectory = FileHelper.GetInitialFolderForFile(UiPathCnv.Properties.Settings.Default.UIPathProjectFile),
          DefaultExt = ".json",
          Filter = "UIPath project (.json)|*.json"
        };
        // ShowDialog returns a nullable bool, and only an explicit true (the user confirmed)
        // overwrites the saved setting.
        if (dialog.ShowDialog() == true)
        {
          UiPathCnv.Properties.Settings.Default.UIPathProjectFile = dialog.FileName;
        }
      });
      BackCommand = new RelayCommand(() => _navigationService.GoBack());
      NextPageCommand = new RelayCommand(() => _navigationService.NavigateToView("ChooseResultFolderPage"));

      CollectStatisticsCommand = new RelayCommand(() =>
      {
        // create the multi-threaded _cancellation
        _cancellation = ICancellation.Create(() => throw new OperationCanceledException());
        // _cancellation was just replaced, so bound controls must re-read CanCancel for the new
        // run.
        OnPropertyChanged("CanCancel");
        IsConverting = true;
        WeakReferenceMessenger.Default.Send(new Infrastructure.UpdateTitleMessage("Collect statistics... please wait"));
        Task.Factory.StartNew(() =>
        {
          var stopwatch = Stopwatch.StartNew();
          try
          {
            // The callback appends each convertor message to this string, giving one log text for
            // the result page.
            string logText = string.Empty;
            Statistics statistics = new Statistics();
            _convertor.CollectStatistics(UiPathCnv.Properties.Settings.Default.UIPathProjectFile, (string messageToLog) =>
            {
              logText += messageToLog + Environment.NewLine;
            },
            _cancellation,
            statistics);

            // Elapsed time is formatted as hours, minutes and seconds, e.g. 75 seconds becomes
            // "00:01:15".
            logText += "Done! Elapsed time: " + stopwatch.Elapsed.ToString(@"hh\:mm\:ss") + ".";
            logText += Environment.NewLine.Replicate(2);
            logText += statistics.ToText();

            // Navigation and messaging touch the UI, so they run on the dispatcher thread while
            // the worker waits.
            Application.Current.Dispatcher.Invoke(() =>
            {
              // For C:\Work\MyBot\project.json the directory is C:\Work\MyBot and the name sent is
              // "MyBot".
              string folderNameWithUiPathProjectFile = Path.GetFileName(Path.GetDirectoryName(UiPathCnv.Properties.Settings.Default.UIPathProjectFile));
              _navigationService.NavigateToView("ResultPage");
              WeakReferenceMessenger.Default.Send(new ConvertResultMessage((logText, folderNameWithUiPathProjectFile)));
            });
          }
          catch (OperationCanceledException)
          {
          }
          catch (Exception ex)
          {
            // The full exception text, including the stack trace, is shown over the main window.
            Application.Current.Dispatcher.Invoke(() =>
            {
              Xceed.Wpf.Toolkit.MessageBox.Show(Application.Current.MainWindow, ex.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            });
          }
          finally
          {
            stopwatch.Stop();
            // Runs after success, cancellation or error alike, so the title always resets and
            // IsConverting is cleared.
            Application.Current.Dispatcher.Invoke(() =>
            {
              WeakReferenceMessenger.Default.Send(new UpdateTitleMessage("Results page"));
            });
            IsConverting = false;
          }
        });
      });

      // We need to initialize this command with a lambda, because _cancellation is not initialized yet
      CancelCommand = new RelayCommand(() =>
      {
        // After cancelling, CanCancel is raised so it is re-read and turns false once
        // IsCancellationRequested is set.
        _cancellation.Cancel();
        OnPropertyChanged("CanCancel");
      });

      // The command lambdas read these fields only when invoked, so assigning them
      // after the commands are built is fine.
      _navigationService = navigationService;
      _convertor = convertor;
    }

    /// <summary>
    /// Constant: this page always reports false.
    /// </summary>
    public bool IsStatisticsOnly => false;

    public bool HasErrorUIPathProjectFile
    {
      get => hasErrorUIPathProjectFile;
      set
      {
        // The equality guard skips redundant notifications; CanCollectStatistics is raised too
        // because it depends on this flag.
        if (hasErrorUIPathProjectFile == value) return;
        hasErrorUIPathProjectFile = value;
        OnPropertyChanged(nameof(CanCollectStatistics));
        OnPropertyChanged(nameof(HasErrorUIPathProjectFile));
      }
    }

    public IRelayCommand SetUIPathProjectFileCommand { get; }

    public IRelayCommand BackCommand { get; }
    public IRelayCommand NextPageCommand { get; }

    public bool CanCollectStatistics => !HasErrorUIPathProjectFile && !IsConverting;
    public IRelayCommand CollectStatisticsCommand { get; }
    /// <summary>
    /// _cancellation is null until the first collection starts, so cancelling is unavailable before
    /// then.
    /// </summary>
    public bool CanCancel => _cancellation != null && !_cancellation.IsCancellationRequested;

    public bool IsConverting
    {
      get => isConverting;
      // Only the statistics command changes this flag; setting it also refreshes
      // CanCollectStatistics.
      private set
      {
        if (isConverting == value) return;
        isConverting = value;
        OnPropertyChanged(nameof(CanCollectStatistics));
        OnPropertyChanged(nameof(IsConverting));
      }
    }

    public IRelayCommand CancelCommand { get; }
  }
}
