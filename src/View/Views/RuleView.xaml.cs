/*
 * Code-behind for the rule editor that moves focus on Return and saves the application state after
 * key presses in its grid.
 */
using pccleaner.ViewModel.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace pccleaner.View.Views
{
    /// <summary>
    /// Interaction logic for RuleView.xaml
    /// </summary>
    public partial class RuleView : UserControl
    {
        public RuleView()
        {
            InitializeComponent();
        }

        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Moving focus to grid1 takes it off the field being edited.
                this.grid1.Focus();
            }

            // SaveState runs for every key, not only Return.
            VMContainer.Get<MainWindowViewModel>().SaveState(null);
        }
    }
}
