using System;
using System.Windows.Threading;

namespace pccleaner.Helper.Collections
{
    public static class WPFControlThreadingExtensions
    {
         /// <summary>
         /// Runs dotIt directly on the dispatcher thread; otherwise blocks until it has run.
         /// </summary>
         public static void InvokeIfRequired(this Dispatcher disp, Action dotIt, DispatcherPriority priority)
         {
             if(disp.Thread !=System.Threading.Thread.CurrentThread)
                 disp.Invoke(priority, dotIt);
             else 
                 dotIt();

         }
    }
}
