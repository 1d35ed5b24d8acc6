// Stand-in for the Nancy web framework (not served by the package registry here): only what the back end calls.
using System;
using System.Collections.Generic;

namespace Nancy
{
    public abstract class NancyModule
    {
        internal readonly List<Route> Routes = new List<Route>();

        protected NancyModule()
        {
            Get = new RouteBuilder("GET", this);
            Post = new RouteBuilder("POST", this);
        }

        public RouteBuilder Get { get; }

        public RouteBuilder Post { get; }

        public NancyContext Context { get; set; }

        public class RouteBuilder
        {
            private readonly string _method;
            private readonly NancyModule _module;

            internal RouteBuilder(string method, NancyModule module)
            {
                _method = method;
                _module = module;
            }

            public Func<dynamic, dynamic> this[string path]
            {
                set { _module.Routes.Add(new Route(_method, path, value)); }
            }
        }
    }

    internal class Route
    {
        public readonly string Method;
        public readonly string[] Segments;
        public readonly Func<dynamic, dynamic> Action;

        public Route(string method, string path, Func<dynamic, dynamic> action)
        {
            Method = method;
            Segments = path.Trim('/').Split('/');
            Action = action;
        }

        // Binds the {name} segments of the path, or returns null when the path does not match.
        public DynamicDictionary Match(string method, string[] segments)
        {
            if (Method != method || Segments.Length != segments.Length) return null;
            var parameters = new DynamicDictionary();
            for (int i = 0; i < segments.Length; i++)
            {
                if (Segments[i].StartsWith("{") && Segments[i].EndsWith("}"))
                    parameters[Segments[i].Substring(1, Segments[i].Length - 2)] = segments[i];
                else if (!string.Equals(Segments[i], segments[i], StringComparison.OrdinalIgnoreCase))
                    return null;
            }
            return parameters;
        }
    }
}
