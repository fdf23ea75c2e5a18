using System.Windows;
using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for GenerateRule.xaml
    /// </summary>
    public partial class GenerateRule : UserControl
    {
        public GenerateRule()
        {
            // Code-behind holds nothing more than the XAML setup.
            InitializeComponent();
        }
    }
}
