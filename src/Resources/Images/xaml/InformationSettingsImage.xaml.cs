/*
 * Code-behind for an image control; it only loads its XAML content and adds no properties or
 * behaviour.
 */
using System.Windows.Controls;

namespace pccleaner.Resources.Images.xaml
{
    /// <summary>
    ///     Interaction logic for InformationSettingsImage.xaml
    /// </summary>
    public partial class InformationSettingsImage : UserControl
    {
        public InformationSettingsImage()
        {
            InitializeComponent();
        }
    }
}
