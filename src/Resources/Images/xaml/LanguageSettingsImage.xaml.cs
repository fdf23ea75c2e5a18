/*
 * Code-behind for an image control that only loads its XAML content and adds nothing else.
 */
using System.Windows.Controls;

namespace pccleaner.Resources.Images.xaml
{
    /// <summary>
    ///     Interaction logic for LanguageSettingsImage.xaml
    /// </summary>
    public partial class LanguageSettingsImage : UserControl
    {
        public LanguageSettingsImage()
        {
            InitializeComponent();
        }
    }
}
