// Stand-in for the maker's AbLog library (not served by any registry): the logger interface this
// program calls and a logger that writes to the trace listeners.
using System;
using System.Diagnostics;

namespace AbLog.Commons.Interfaces
{
    public interface IAbLog
    {
        void Error(Exception exception);
        void Error(string message);
        void Warn(Exception exception);
        void Warn(string message);
        void Info(string message);
    }
}

namespace AbLog.Commons
{
    using AbLog.Commons.Interfaces;

    public class TraceLog : IAbLog
    {
        public void Error(Exception exception) => Trace.TraceError(exception.ToString());
        public void Error(string message) => Trace.TraceError(message);
        public void Warn(Exception exception) => Trace.TraceWarning(exception.ToString());
        public void Warn(string message) => Trace.TraceWarning(message);
        public void Info(string message) => Trace.TraceInformation(message);
    }
}
