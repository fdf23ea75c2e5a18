/*
 * Holds five fixed lists of file extensions, one for each kind of file: images, documents, audio,
 * video, and the rest, which gathers archives, installers, disk images and temporary files.
 */
namespace pccleaner.Helper
{
    /// <summary>
    /// The extensions each file kind starts with: lower case, without the dot.
    /// </summary>
    public static class FileExtensionHelper
    {
        /// <summary>
        /// Camera raw and layered image formats count as images too.
        /// </summary>
        public static readonly string[] IMAGES = { "jpg", "jpeg", "png", "gif", "bmp", "tif", "tiff", "ico", "svg", "webp", "heic", "raw", "cr2", "nef", "psd" };
        public static readonly string[] DOCUMENTS = { "pdf", "doc", "docx", "odt", "rtf", "txt", "xls", "xlsx", "ods", "csv", "ppt", "pptx", "odp", "epub" };
        public static readonly string[] AUDIOS = { "mp3", "wav", "wma", "ogg", "flac", "aac", "m4a", "aiff", "mid", "midi" };
        public static readonly string[] VIDEOS = { "mp4", "avi", "mkv", "mov", "wmv", "flv", "mpg", "mpeg", "m4v", "webm", "3gp" };
        public static readonly string[] MISCS = { "zip", "rar", "7z", "tar", "gz", "exe", "msi", "iso", "tmp" };
    }
}
