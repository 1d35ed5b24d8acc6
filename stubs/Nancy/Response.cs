// Stand-in for the Nancy web framework (not served by the package registry here): only what the back end calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Nancy
{
    public enum HttpStatusCode
    {
        OK = 200,
        NoContent = 204,
        NotModified = 304,
        NotFound = 404,
        InternalServerError = 500
    }

    public class Response
    {
        public Response()
        {
            StatusCode = HttpStatusCode.OK;
            Headers = new Dictionary<string, string>();
            Contents = stream => { };
        }

        public HttpStatusCode StatusCode { get; set; }

        public string ContentType { get; set; }

        public IDictionary<string, string> Headers { get; set; }

        public Action<Stream> Contents { get; set; }

        public static implicit operator Response(int statusCode)
        {
            return new Response { StatusCode = (HttpStatusCode)statusCode };
        }

        public static implicit operator Response(HttpStatusCode statusCode)
        {
            return new Response { StatusCode = statusCode };
        }

        public static implicit operator Response(string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            return new Response { ContentType = "text/plain; charset=utf-8", Contents = stream => stream.Write(bytes, 0, bytes.Length) };
        }
    }
}
