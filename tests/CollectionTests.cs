/*
 * Checks two collection types. A ConcurrentObservableList raises Add and Remove change events, and
 * a Remove event carries the removed item's index. Removing an item the list lacks returns false
 * and raises no event. An index out of range gives null rather than throwing. A
 * SerializableThreadSafeObservableCollection finds a FileExtensionViewModel through another
 * instance with the same extension, and the case of the extension counts.
 */
using System.Collections.Specialized;
using pccleaner.Helper.Collections;
using pccleaner.ViewModel.ViewModels;
using pccleaner.ViewModel.ViewModels.Rules.Helper;
using Xunit;

namespace pccleaner.Tests
{
    public class CollectionTests
    {
        [Fact]
        public void ConcurrentObservableList_ReportsAddAndRemove()
        {
            var list = new ConcurrentObservableList<FileOperationViewModel>();
            var first = new FileOperationViewModel("a.txt", true);
            var second = new FileOperationViewModel("b.txt", true);
            NotifyCollectionChangedEventArgs last = null;
            list.CollectionChanged += (sender, args) => last = args;

            list.Add(first);
            list.Add(second);
            Assert.Equal(NotifyCollectionChangedAction.Add, last.Action);

            Assert.True(list.Remove(first));
            Assert.Equal(NotifyCollectionChangedAction.Remove, last.Action);
            // The first of the two items was removed, so the event names index 0.
            Assert.Equal(0, last.OldStartingIndex);
            Assert.Equal(new[] { second }, list);

            // Cleared so the failing Remove below shows whether any event is raised at all.
            last = null;
            Assert.False(list.Remove(first));
            Assert.Null(last);
        }

        [Fact]
        public void ConcurrentObservableList_GivesNullOutOfRange()
        {
            var list = new ConcurrentObservableList<FileOperationViewModel> { new FileOperationViewModel("a.txt", true) };

            Assert.Null(list[1]);
            Assert.Null(list[-1]);
        }

        [Fact]
        public void FileExtensionViewModel_EqualsByExtension()
        {
            var list = new SerializableThreadSafeObservableCollection<FileExtensionViewModel> { new FileExtensionViewModel("png") };

            Assert.Contains(new FileExtensionViewModel("png"), list);
            // Equality is case-sensitive: "PNG" is not taken as equal to "png".
            Assert.DoesNotContain(new FileExtensionViewModel("PNG"), list);
        }
    }
}
