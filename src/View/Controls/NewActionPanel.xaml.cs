using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for NewActionPanel.xaml
    /// </summary>
    public partial class NewActionPanel : UserControl
    {
        public NewActionPanel()
        {
            // Code-behind only loads the XAML layout for this control.
            InitializeComponent();
        }
    }
}
