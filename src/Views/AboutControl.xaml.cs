/*
 * Code-behind for an About panel that creates its own view model, which supplies display strings
 * and two commands: one opens a web page in the default browser, the other copies a contact
 * address to the clipboard.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UiPathCnv.Properties;
using CommunityToolkit.Mvvm.Input;

namespace UiPathCnv.Views;

public partial class AboutControl : UserControl
{

    public AboutControl()
    {
        InitializeComponent();
        DataContext = new AboutViewModel();
    }

    public class AboutViewModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        public IRelayCommand OpenMySite { get; } = new RelayCommand(() =>
        {
            // UseShellExecute must be true so the operating system opens the web address with its
            // default handler; without it, Process.Start would try to run the address as an
            // executable.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                FileName = "https://vendor.example",
                UseShellExecute = true
            });
        });

        public AboutViewModel()
        {
            CopyMyEmailCommand = new RelayCommand(() => Clipboard.SetDataObject(MyEmail));
        }
        public string CopyRightText
        {
            get => $"(c) DalroNo software. 18{DateTime.Now.Year.ToString().Substring(2)} - {DateTime.Now.Year} -:)";
        }

        public string AppInfo
        {
            get => $"{Assembly.GetExecutingAssembly().GetName().Name} {Assembly.GetExecutingAssembly().GetName().Version}";
        }

        public string MyEmail => @"info@vendor.example";
        public ICommand CopyMyEmailCommand { get; }
    }
}
