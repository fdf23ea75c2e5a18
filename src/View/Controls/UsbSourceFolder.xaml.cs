/*
 * Code-behind for a user control that only loads its XAML content when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for UsbSourceFolder.xaml
    /// </summary>
    public partial class UsbSourceFolder : UserControl
    {
        public UsbSourceFolder()
        {
            InitializeComponent();
        }
    }
}
