// Stand-in helper (not Unity API): where UnityWebRequest sends its requests. By default the network; the host
// may set an in-process handler (a server stand-in on this machine) that then takes every request.
using System.Net.Http;

namespace UnityStub
{
    public static class WebServer
    {
        static HttpMessageHandler handler;
        static HttpClient client;

        public static HttpMessageHandler Handler
        {
            get { return handler; }
            set
            {
                handler = value;
                client = value == null ? null : new HttpClient(value, false) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
            }
        }

        internal static HttpClient Client { get { return client; } }
    }
}
