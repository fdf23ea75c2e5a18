/*
 * Code-behind for a user control whose only logic is loading its XAML-defined content in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for CleanDefaultFolder.xaml
    /// </summary>
    public partial class CleanDefaultFolder : UserControl
    {
        public CleanDefaultFolder()
        {
            InitializeComponent();
        }
    }
}
