using System.Windows;
using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for Log.xaml
    /// </summary>
    public partial class Log : UserControl
    {
        public Log()
        {
            // Code-behind holds nothing more than the XAML setup.
            InitializeComponent();
        }
    }
}
