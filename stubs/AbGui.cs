// Stand-in for the maker's AbGui message box (not served by any registry): the members this program
// calls, written from its callers. It really shows a text or a view, and closes a view when the
// view's DataContext (an IAbMessageBoxResultCommand) raises ButtonClicked.
using System;
using System.Windows;
using AbGui.Controls.Dialogs.AbMessageBox.Enums;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;

namespace AbGui.Controls.Dialogs.AbMessageBox.Interfaces
{
    public delegate void ButtonClicked(MessageBoxResult result, MessageBoxResultArgs args);

    public class MessageBoxResultArgs : EventArgs
    {
        public MessageBoxResult Result { get; }

        public MessageBoxResultArgs(MessageBoxResult result)
        {
            Result = result;
        }
    }

    /// <summary>
    /// A view model that ends the message box showing its view.
    /// </summary>
    public interface IAbMessageBoxResultCommand
    {
        event ButtonClicked ButtonClicked;
    }
}

namespace AbGui.Controls.Dialogs.AbMessageBox.Enums
{
    public enum AbMessageBoxImage
    {
        Warning
    }
}

namespace AbGui.Controls.Dialogs.AbMessageBox
{
    public static class AbMessageBox
    {
        /// <summary>
        /// Shows a text and waits for the answer.
        /// </summary>
        public static MessageBoxResult ShowDialog(string message, string title, MessageBoxButton button, AbMessageBoxImage image)
        {
            return MessageBox.Show(message, title ?? string.Empty, button, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Shows a view in its own window. callback gets the result when the view's DataContext
        /// ends the box: every result when callbackOnAnyResult is set, otherwise only OK.
        /// </summary>
        public static void Show(FrameworkElement content, string title, MessageBoxButton button, string okText, string cancelText, string yesText, string noText, Action<MessageBoxResult> callback, bool callbackOnAnyResult)
        {
            var window = new Window
            {
                Title = title ?? Application.Current.MainWindow?.Title,
                Content = content,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
            {
                window.Owner = Application.Current.MainWindow;
            }

            var resultCommand = content.DataContext as IAbMessageBoxResultCommand;
            ButtonClicked handler = null;
            handler = (result, args) =>
            {
                resultCommand.ButtonClicked -= handler;
                window.Close();
                if (callback != null && (callbackOnAnyResult || result == MessageBoxResult.OK))
                {
                    callback(result);
                }
            };
            if (resultCommand != null)
            {
                resultCommand.ButtonClicked += handler;
                window.Closed += (sender, args) => resultCommand.ButtonClicked -= handler;
            }
            window.Show();
        }

        /// <summary>
        /// Shows a view of the program's own, like Show without a result callback; panelName names
        /// the place it is meant for.
        /// </summary>
        public static void ShowInternal(FrameworkElement content, string title, MessageBoxButton button, string okText, string cancelText, string yesText, string noText, bool modal, string panelName)
        {
            Show(content, title, button, okText, cancelText, yesText, noText, null, false);
        }
    }
}
