/*
 * Results page that shows the conversion log and the path of the converted project. The
 * constructor subscribes to ConvertResultMessage, and the handler copies the log text and the
 * project path into properties that raise PropertyChanged only when the text really changes.
 * SaveCommand writes the log to a text file the user picks, starting in the project's folder when
 * that folder exists and in the ResultFolder setting otherwise. FinishCommand closes the
 * application.
 */
using System;
using System.IO;
using System.Windows;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Win32;
using UiPathCnv.Infrastructure;
using UiPathCnv.Properties;
using Universal.UI;

namespace UiPathCnv.ViewModels
{
    /// <summary>
    /// The result page which is shown after the successful convertion of UIPath to Sherpa.
    /// </summary>
    public class ResultViewModel : BaseViewModel<ResultViewModel>
    {
        /// <summary>
        /// The result page title if is no path of the target Sherpa project.
        /// </summary>
        public const string DefaultTitle = "Results page";

        private readonly INavigationService _navigationService;

        /// <summary>
        /// The path of the converted target Sherpa project.
        /// </summary>
        public string SherpaProjectFilePath
        {
            get => field;
            private set
            {
                // Compares text ordinally and returns early when nothing changed, so bindings are
                // not notified for an identical value.
                if (string.Equals(field, value, StringComparison.Ordinal)) return;
                field = value;
                OnPropertyChanged(ID.SherpaProjectFilePath);
            }
        } = string.Empty;

        public ResultViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

            // Only messages sent after this constructor runs arrive here. The weak messenger does
            // not keep this view model alive through the registration.
            WeakReferenceMessenger.Default.Register<ConvertResultMessage>(this, (r, m) =>
            {
                LogText = m.Value.logText;
                SherpaProjectFilePath = m.Value.projectFilePath;
            });
        }

        public string LogText
        {
            get => field;
            private set
            {
                if (string.Equals(field, value, StringComparison.Ordinal)) return;
                field = value;
                OnPropertyChanged(ID.LogText);
            }
        } = string.Empty;

        public IRelayCommand SaveCommand { get; } = new RelayCommand(() =>
        {
            // With a project path such as C:\out\proj\p.json the start folder is C:\out\proj. An
            // empty or whitespace path falls back to the ResultFolder setting.
            string defFolder = string.IsNullOrWhiteSpace(_this.SherpaProjectFilePath)
                ? Settings.Default.ResultFolder
                : Path.GetDirectoryName(_this.SherpaProjectFilePath);
            // Uses an underscore instead of a colon between hours and minutes, because colons are
            // not allowed in Windows file names.
            string dateText = DateTime.Now.ToString("yyyy-MM-dd HH_mm");
            // If the computed folder does not exist, for example because it was deleted, the
            // dialog opens in the ResultFolder setting instead.
            var saveDialog = new SaveFileDialog
            {
                FileName = $"MigrationLog ({dateText}).txt",
                InitialDirectory = Directory.Exists(defFolder) ? defFolder : Settings.Default.ResultFolder,
                DefaultExt = ".txt",
                Filter = "Text documents (.txt)|*.txt"
            };

            // ShowDialog returns a nullable bool, and only true writes the file. Cancelling does
            // nothing. WriteAllText replaces an existing file.
            if (saveDialog.ShowDialog() == true)
            {
                File.WriteAllText(saveDialog.FileName, _this.LogText);
            }
        });

        /// <summary>
        /// Shuts down the whole application, not just this page.
        /// </summary>
        public IRelayCommand FinishCommand { get; }
            = new RelayCommand(() => Application.Current.Shutdown());

        /// <summary>
        /// The names of the properties that raise PropertyChanged.
        /// </summary>
        private static class ID
        {
            /// <summary>
            /// nameof keeps these constants in step with the property names when the properties are
            /// renamed.
            /// </summary>
            public const string SherpaProjectFilePath = nameof(ResultViewModel.SherpaProjectFilePath);
            public const string LogText = nameof(ResultViewModel.LogText);
        }
    }
}
