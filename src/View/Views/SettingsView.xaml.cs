using System.Windows;
using System.Windows.Controls;

namespace pccleaner.View.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            // Code-behind holds nothing more than the XAML setup.
            InitializeComponent();
        }
    }
}
