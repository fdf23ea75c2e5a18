/*
 * Serializable set of five icon categories, from documents to miscellaneous.
 */
using System;

namespace pccleaner.ViewModel.ViewModels.Rules
{
    [Serializable]
    public enum IconType
    {
        Document,
        Image,
        Music,
        Video,
        Misc
    }
}
