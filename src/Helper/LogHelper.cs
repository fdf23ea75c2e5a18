/*
 * Sends an exception to the shared log; does nothing without one.
 */
using System;
using AbDefault;

namespace pccleaner.Helper
{
    public static class LogHelper
    {
        public static void LogError(Exception exception)
        {
            AbstractApplication.Log?.Error(exception);
        }
    }
}
