/*
 * Code-behind for a user control that only loads its XAML-defined content when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for CleanUsbSourceFolder.xaml
    /// </summary>
    public partial class CleanUsbSourceFolder : UserControl
    {
        public CleanUsbSourceFolder()
        {
            InitializeComponent();
        }
    }
}
