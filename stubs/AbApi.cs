// Plain stand-in for the maker's update service (AbApi), a server that can't be had: the start
// registers its AbApiEventHandler subclasses here, and Deliver hands an event to them as the server
// would. Nothing in the program sends any event.
using System.Collections.Generic;
using AbDefault;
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

    /// <summary>
    /// The handlers that the service's events go to.
    /// </summary>
    public static class AbApiService
    {
        private static readonly List<AbApiEventHandler> Handlers = new List<AbApiEventHandler>();

        public static void Register(AbApiEventHandler handler)
        {
            Handlers.Add(handler);
        }

        public static void Deliver(AbApiEventData data)
        {
            foreach (var handler in Handlers)
            {
                handler.Data = data;
                handler.Logger = AbstractApplication.Log;
                handler.Execute();
            }
        }
    }
}
