using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace pccleaner.View.Controls.DesktopIcon
{
    /// <summary>
    /// The round icon that files are dropped on; Start plays its pulse once.
    /// </summary>
    public partial class CircleAnimationControl : UserControl
    {
        public CircleAnimationControl()
        {
            InitializeComponent();
        }

        public void Start()
        {
            ((Storyboard)Resources["Pulse"]).Begin(this);
        }
    }
}
