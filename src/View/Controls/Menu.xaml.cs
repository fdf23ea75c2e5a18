/*
 * Lets a rule's grid accept files or folders dragged onto it, passing the dropped paths through
 * FoldersToFiles and running a cleaning operation with only that rule.
 */
using pccleaner.ViewModel.ViewModels;
using pccleaner.ViewModel.ViewModels.Rules;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for Menu.xaml
    /// </summary>
    public partial class Menu : UserControl
    {
        public Menu()
        {
            InitializeComponent();
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            // Drops that carry no file paths are ignored.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                List<string> files = Helper.FileHelper.FoldersToFiles(new List<string>((string[])e.Data.GetData(DataFormats.FileDrop)));
                // The target rule is the DataContext of the grid that received the drop.
                RuleViewModel rulevm = (sender as Grid).DataContext as RuleViewModel;

                // The list holds just this one rule, so the drop cleans with it alone.
                VMContainer.Get<MainWindowViewModel>().CleaningOperation(null, files, new List<RuleViewModel>() { rulevm }, false, true, false);
            }
        }
    }
}
