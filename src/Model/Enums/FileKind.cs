/*
 * Serializable set of five file categories, from documents to miscellaneous.
 */
using System;

namespace pccleaner.Model.Enums
{
    [Serializable]
    public enum FileKind
    {
        Document,
        Image,
        Audio,
        Video,
        Misc
    }
}
