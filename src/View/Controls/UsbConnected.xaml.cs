using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for UsbConnected.xaml
    /// </summary>
    public partial class UsbConnected : UserControl
    {
        public UsbConnected()
        {
            // Code-behind only loads the XAML layout for this control.
            InitializeComponent();
        }
    }
}
