/*
 * Navigates to views by name, goes back, and reports navigation starts.
 */
using System.Windows.Navigation;

namespace UiPathCnv.Infrastructure
{
    public interface INavigationService
    {
        event NavigatingCancelEventHandler Navigating;

        void NavigateToView(string pageName);
        void GoBack();
    }
}
