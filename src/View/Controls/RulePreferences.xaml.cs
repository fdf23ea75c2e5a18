using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for RulePreferences.xaml
    /// </summary>
    public partial class RulePreferences : UserControl
    {
        public RulePreferences()
        {
            // Code-behind only loads the XAML layout for this control.
            InitializeComponent();
        }
    }
}
