// Stand-in for the Nancy web framework (not served by the package registry here): only what the back end calls.
using System.Collections.Specialized;

namespace Nancy
{
    public class NancyContext
    {
        public Request Request { get; set; }

        public Response Response { get; set; }
    }

    public class Request
    {
        public Url Url { get; set; }

        public dynamic Query { get; set; }

        public NameValueCollection Headers { get; set; }
    }

    public class Url
    {
        public string Query { get; set; }
    }
}
