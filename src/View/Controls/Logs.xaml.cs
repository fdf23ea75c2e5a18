using System.Windows;
using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for Logs.xaml
    /// </summary>
    public partial class Logs : UserControl
    {
        public Logs()
        {
            // Code-behind holds nothing more than the XAML setup.
            InitializeComponent();
        }
    }
}
