// Plain stand-in for the maker's update service (AbApi), a server that can't be had: it would hand
// events to AbApiEventHandler subclasses. The base class runs them; nothing here sends any event.
using AbLog.Commons.Interfaces;
using Newtonsoft.Json.Linq;

namespace AbApi.Models
{
    /// <summary>
    /// One event of the service: the application it is for and its JSON payload.
    /// </summary>
    public class AbApiEventData
    {
        public string AppName { get; set; }
        public JObject Data { get; set; }
    }

    public abstract class AbApiEventHandler
    {
        public AbApiEventData Data { get; set; }
        public IAbLog Logger { get; set; }

        public abstract void Prepare();
        public abstract bool Validate();
        public abstract void ExecuteInternal();

        public void Execute()
        {
            Prepare();
            if (Validate())
            {
                ExecuteInternal();
            }
        }
    }
}
