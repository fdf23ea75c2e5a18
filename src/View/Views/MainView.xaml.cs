/*
 * Code-behind for the main view that publishes the most recently constructed instance through a
 * static field.
 */
using System.Windows;
using System.Windows.Controls;
using pccleaner.ViewModel.ViewModels;
using pccleaner.View.Windows;
using AbCommons.Models.ResourceData;
using pccleaner.Helper;
using pccleaner.Helper.AbPath;
using pccleaner.ViewModel.ViewModels.Rules;

namespace pccleaner.View.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        public static MainView Instance;
        public MainView()
        {
            InitializeComponent();
            // Each construction overwrites Instance, so it refers only to the latest MainView.
            Instance = this;
        }
    }
}
