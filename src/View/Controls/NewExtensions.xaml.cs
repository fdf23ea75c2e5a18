using System.Windows;
using System.Windows.Controls;

namespace pccleaner.View.Controls
{
    /// <summary>
    /// Interaction logic for NewExtensions.xaml
    /// </summary>
    public partial class NewExtensions : UserControl
    {
        public NewExtensions()
        {
            // Code-behind only loads the XAML layout for this control.
            InitializeComponent();
        }
    }
}
