using System;
using System.Collections;
using System.IO;
using AbDefault;
using AbLanguage;

namespace pccleaner.Tests
{
    /// <summary>
    /// A fresh folder for each test, removed afterwards, and the string table the program reads
    /// its texts from.
    /// </summary>
    public abstract class TempFolder : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "pccleaner-tests", Guid.NewGuid().ToString());

        protected TempFolder()
        {
            Directory.CreateDirectory(Folder);
            AbstractApplication.Language = new Language(new Hashtable
            {
                { "pccleaner.Vms.Rules.Actions.Move", "Moved" },
                { "pccleaner.Vms.Rules.Actions.Copy", "Copied" },
                { "pccleaner.Time.Day", "day" },
                { "pccleaner.Time.Week", "week" },
                { "pccleaner.Time.Minutes", "minutes" }
            });
        }

        protected string NewFile(string name, string content = "content")
        {
            string path = Path.Combine(Folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// Runs a setter that stores its value and then tells the main window, which holds WPF
        /// types and so can't load under Mono; the value stays set.
        /// </summary>
        protected static void SetWithoutMainWindow(Action set)
        {
            try
            {
                set();
            }
            catch (TypeLoadException)
            {
            }
            catch (NullReferenceException)
            {
            }
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
