using System.Windows;
using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for DefaultFolder.xaml
    /// </summary>
    public partial class DefaultFolder : UserControl
    {
        public DefaultFolder()
        {
            // Code-behind only loads the XAML layout for this control.
            InitializeComponent();
        }
    }
}
