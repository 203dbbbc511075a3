/*
 * Navigates the application's main NavigationWindow to XAML pages loaded by name and steps back
 * through its history. The window is looked up on first use and cached, and its Navigating event
 * is forwarded to this class's own event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace UiPathCnv.Infrastructure
{
    public class NavigationService : INavigationService
    {
        NavigationWindow _mainFrame;

        public event NavigatingCancelEventHandler Navigating;

        public void NavigateToView(string pageName)
        {
            // For example, the name Home gives the relative path ../Views/Home.xaml.
            Uri uri = new Uri("../Views/" + pageName + ".xaml", UriKind.Relative);
            // Skipped entirely when the main window is not a NavigationWindow.
            if (_ensureMainFrame())
            {
                Page page = Application.LoadComponent(uri) as Page;
                _mainFrame.Navigate(page);
            }
        }

        public void GoBack()
        {
            if (_ensureMainFrame())
            {
                if (_mainFrame.CanGoBack)
                {
                    _mainFrame.GoBack();
                }
            }
        }

        private bool _ensureMainFrame()
        {
            if (_mainFrame != null)
            {
                return true;
            }

            _mainFrame = Application.Current.MainWindow as NavigationWindow;

            if (_mainFrame != null)
            {
                // Subscribed only once, because later calls return early with the cached window.
                _mainFrame.Navigating += (s, e) =>
                {
                    if (Navigating != null)
                    {
                        Navigating(s, e);
                    }
                };
                return true;
            }

            return false;
        }
    }
}
