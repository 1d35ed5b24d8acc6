// Stand-in for the Nancy web framework (not served by the package registry here): only what the back end calls.
using System;
using System.Globalization;

namespace Nancy.Helpers
{
    public static class CacheHelpers
    {
        // True when the request's If-None-Match is the etag or, without it, its If-Modified-Since is not before lastModified.
        public static bool ReturnNotModified(string etag, DateTime? lastModified, NancyContext context)
        {
            string ifNoneMatch = context.Request.Headers["If-None-Match"];
            if (ifNoneMatch != null)
                return ifNoneMatch == etag;

            DateTime since;
            string ifModifiedSince = context.Request.Headers["If-Modified-Since"];
            if (ifModifiedSince == null || !lastModified.HasValue
                || !DateTime.TryParse(ifModifiedSince, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out since))
                return false;

            // HTTP dates have whole seconds.
            var modified = lastModified.Value.AddTicks(-(lastModified.Value.Ticks % TimeSpan.TicksPerSecond));
            return since >= modified;
        }
    }
}
