using System;
using System.Windows.Threading;

namespace pccleaner.Helper.Collections
{
    public static class WPFControlThreadingExtensions
    {
         /// <summary>
         /// Runs action directly on the dispatcher thread; otherwise blocks until it has run.
         /// </summary>
         public static void InvokeIfRequired(this Dispatcher dispatcher, Action action, DispatcherPriority priority)
         {
             if(dispatcher.Thread !=System.Threading.Thread.CurrentThread)
                 dispatcher.Invoke(priority, action);
             else 
                 action();

         }
    }
}
