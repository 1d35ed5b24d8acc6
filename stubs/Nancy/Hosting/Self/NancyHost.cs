// Stand-in for the Nancy web framework (not served by the package registry here): only what the back end calls.
// Serves over System.Net.HttpListener: each request gets a new instance of every NancyModule of the loaded assemblies.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace Nancy.Hosting.Self
{
    public class NancyHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public NancyHost(params Uri[] baseUris)
        {
            foreach (var uri in baseUris)
                _listener.Prefixes.Add(uri.ToString());
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (_listener.IsListening) _listener.Stop();
        }

        public void Dispose()
        {
            Stop();
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                try
                {
                    var listenerContext = _listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Handle(listenerContext));
                }
                catch (Exception)
                {
                    // the listener was stopped
                }
            }
        }

        private static void Handle(HttpListenerContext listenerContext)
        {
            var request = listenerContext.Request;
            var context = new NancyContext
            {
                Request = new Request
                {
                    Url = new Url { Query = request.Url.Query },
                    Query = DynamicDictionary.FromQueryString(request.Url.Query),
                    Headers = request.Headers
                }
            };

            Response response;
            try
            {
                response = Dispatch(request.HttpMethod, request.Url.AbsolutePath, context);
            }
            catch (Exception)
            {
                response = 500;
            }
            try
            {
                Write(response, listenerContext.Response);
            }
            catch (Exception)
            {
                // the connection was closed or already answered
            }
        }

        private static Response Dispatch(string method, string path, NancyContext context)
        {
            var segments = path.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            var moduleTypes = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == "Nancy"))
                .SelectMany(a => a.GetTypes())
                .Where(t => t.IsSubclassOf(typeof(NancyModule)) && !t.IsAbstract);
            foreach (var type in moduleTypes)
            {
                var module = (NancyModule)Activator.CreateInstance(type);
                module.Context = context;
                foreach (var route in module.Routes)
                {
                    var parameters = route.Match(method, segments);
                    if (parameters == null) continue;

                    object result = route.Action(parameters);
                    if (result == null) return 404;
                    if (result is int) return (int)result;
                    if (result is HttpStatusCode) return (HttpStatusCode)result;
                    if (result is string) return (string)result;
                    return (Response)result;
                }
            }
            return 404;
        }

        private static void Write(Response response, HttpListenerResponse output)
        {
            var body = new MemoryStream();
            response.Contents(body);
            output.StatusCode = (int)response.StatusCode;
            if (response.ContentType != null) output.ContentType = response.ContentType;
            foreach (var header in response.Headers.Where(h => h.Key != "Content-Length"))
                output.Headers[header.Key] = header.Value;
            output.ContentLength64 = body.Length;
            body.WriteTo(output.OutputStream);
            output.Close();
        }
    }
}
