/*
 * Code-behind for the notify-icon popup control, which only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for NotifyIconPopup.xaml
    /// </summary>
    public partial class NotifyIconPopup : UserControl
    {
        public NotifyIconPopup()
        {
            InitializeComponent();
        }
    }
}
