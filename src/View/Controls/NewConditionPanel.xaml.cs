/*
 * Code-behind for the new-condition panel, which has no logic beyond loading its XAML content.
 */
using pccleaner.ViewModel.ViewModels.Rules;
using System.Windows;
using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for NewConditionPanel.xaml
    /// </summary>
    public partial class NewConditionPanel : UserControl
    {
        public NewConditionPanel()
        {
            InitializeComponent();
        }
    }
}
