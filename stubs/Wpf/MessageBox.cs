// Stand-in for Xceed.Wpf.Toolkit.MessageBox (Extended.Wpf.Toolkit, not served here): hands on to
// WPF's own message box.
using System.Windows;

namespace Xceed.Wpf.Toolkit;

public static class MessageBox
{
    public static MessageBoxResult Show(Window owner, string messageText, string caption, MessageBoxButton button, MessageBoxImage icon) =>
        System.Windows.MessageBox.Show(owner, messageText, caption, button, icon);
}
