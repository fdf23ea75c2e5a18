/*
 * Serializable set of four responses to a source connecting, from none to cleaning.
 */
using System;

namespace pccleaner.ViewModel.ViewModels.Sources
{
    [Serializable]
    public enum ActionWhenConnected
    {
        NoAction,
        Popup,
        Clean,
        CleanWithoutDeleting
    }
}
