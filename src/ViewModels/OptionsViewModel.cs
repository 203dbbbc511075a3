/*
 * Lets the user pick the main toolbox XAML file and stores it in settings as a path relative to
 * the application data folder.
 */
using UiPathCnv;
using CommunityToolkit.Mvvm.Input;
using Helpers;
using SherpaCore;
using System.IO;
using UiPathCnv.Properties;
using Universal.UI;

namespace UiPathCnv.ViewModels
{
    public class OptionsViewModel : BaseViewModel<OptionsViewModel>
    {
        public OptionsViewModel()
        {
            SetMainToolboxXamlFileCommand = new RelayCommand(() =>
            {
                // The stored value is relative, so it is combined with the data folder to find the
                // current file.
                var filePath = Path.Combine(AppData.AppDatasFolder, Settings.Default.MainToolboxXamlFile);
                var dlg = new Microsoft.Win32.OpenFileDialog();
                // The data folder is also passed to the helper along with the file path.
                dlg.InitialDirectory = FileHelper.GetInitialFolderForFile(filePath, AppData.AppDatasFolder);
                dlg.DefaultExt = ".xaml";
                dlg.Filter = "MainToolbox.xaml file (.xaml)|*.xaml";
                if (dlg.ShowDialog() == true)
                {
                    // For example, with data folder C:\data and chosen file C:\data\tb\Main.xaml,
                    // the stored value is tb\Main.xaml; a file on another drive gives an absolute
                    // path instead.
                    Settings.Default.MainToolboxXamlFile = Path.GetRelativePath(AppData.AppDatasFolder, dlg.FileName);
                }
            });
        }
        public CommunityToolkit.Mvvm.Input.IRelayCommand SetMainToolboxXamlFileCommand { get; }
    }
}
