/*
 * Holds four application-wide command instances, created once when the class is first used, so
 * every caller or binding that refers to one of these fields shares the same object. The types are
 * written with full namespaces because command namespaces from both pccleaner and AbDefault are
 * imported here.
 */
using System.Windows;

using AbNotification.Model.Interfaces;
using AbNotification.Model.Enums;
using pccleaner.ViewModel.Commands;
using pccleaner.ViewModel.ViewModels;
using AbDefault.ViewModel.Commands;

namespace pccleaner.Helper
{
    public static class CommandHelper
    {
        #region public static commands

        public static readonly pccleaner.ViewModel.Commands.CloseApplicationCommand CloseApplication = new pccleaner.ViewModel.Commands.CloseApplicationCommand();

        public static readonly AbDefault.ViewModel.Commands.ShowApplicationCommand ShowApplication = new AbDefault.ViewModel.Commands.ShowApplicationCommand();

        public static readonly pccleaner.ViewModel.Commands.MinimizeApplicationCommand MinimizeApplication = new pccleaner.ViewModel.Commands.MinimizeApplicationCommand();

        public static readonly pccleaner.ViewModel.Commands.ToggleApplicationSizeCommand ToggleApplication = new pccleaner.ViewModel.Commands.ToggleApplicationSizeCommand();

        #endregion
    }
}
