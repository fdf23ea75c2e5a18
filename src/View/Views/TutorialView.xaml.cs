/*
 * Code-behind for the tutorial view that starts the anim element when the pointer enters or
 * presses the grid or double-clicks the animation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace pccleaner.View.Views
{
    /// <summary>
    /// Interaction logic for TutorialView.xaml
    /// </summary>
    public partial class TutorialView : UserControl
    {
        public TutorialView()
        {
            InitializeComponent();
        }

        private void anim_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.ToggleAnimation();
        }

        /// <summary>
        /// This only calls Start, so a double-click starts the animation rather than stopping it.
        /// </summary>
        private void ToggleAnimation()
        {
            this.anim.Start();
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            this.anim.Start();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.anim.Start();
        }
    }
}
