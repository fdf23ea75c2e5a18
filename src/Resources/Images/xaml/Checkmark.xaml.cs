/*
 * Draws a check mark whose colour callers set through the Fill dependency property, which defaults
 * to green. The constructor makes the control itself the DataContext of its XAML content, so
 * bindings inside that content can read Fill directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace pccleaner.Resources.Images.xaml
{
    /// <summary>
    ///     Interaction logic for CheckMark.xaml
    /// </summary>
    public partial class CheckMark : UserControl
    {
        public CheckMark()
        {
            InitializeComponent();
            (Content as FrameworkElement).DataContext = this;
        }

        public Brush Fill
        {
            get => (Brush) GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush), typeof(CheckMark), new UIPropertyMetadata(Brushes.Green));
    }
}
