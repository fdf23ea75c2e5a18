/*
 * Holds one shared folder name for the recycle bin in a mutable static field.
 */
using System.Windows;
using pccleaner.Resources;
using pccleaner.ViewModels;

namespace pccleaner.Model
{
    public class Constants
    {
        public static string RecycleBinFolder = "Papierkorb";
    }
}
