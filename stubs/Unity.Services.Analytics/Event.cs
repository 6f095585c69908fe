// Stand-in for Unity.Services.Analytics.Event: a named analytics event with its parameters, kept in memory.
using System.Collections.Generic;

namespace Unity.Services.Analytics
{
    /// <summary>
    /// Parameters live in one dictionary, so setting a name again replaces its value, even with
    /// another type.
    /// </summary>
    public abstract class Event
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        protected Event(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The parameters set so far, by name.</summary>
        public IReadOnlyDictionary<string, object> Parameters { get { return parameters; } }

        protected void SetParameter(string name, string value) { parameters[name] = value; }
        protected void SetParameter(string name, bool value) { parameters[name] = value; }
        protected void SetParameter(string name, int value) { parameters[name] = value; }
        protected void SetParameter(string name, long value) { parameters[name] = value; }
        protected void SetParameter(string name, float value) { parameters[name] = value; }
        protected void SetParameter(string name, double value) { parameters[name] = value; }
    }
}
