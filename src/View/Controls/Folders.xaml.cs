using System.Windows;
using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for Folders.xaml
    /// </summary>
    public partial class Folders : UserControl
    {
        public Folders()
        {
            // Code-behind holds nothing more than the XAML setup.
            InitializeComponent();
        }
    }
}
