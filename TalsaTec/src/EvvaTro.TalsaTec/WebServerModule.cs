using System;
using System.Collections.Generic;
using System.Linq;
using EvvaTro.BelroRioExtensions;
using EvvaTro.TalredexIoC;
using EvvaTro.TalredexSystemLog;
using EvvaTro.Shared.TalredexLogAdvice;
using EvvaTro.SystemInterfaces;
using Nancy;
using Nancy.Helpers;
using System.IO;

namespace EvvaTro.TalsaTec
{
    [SampleConcernClass(ConcernConstructor = true, ConcernPrivate = true, ConcernProtected = true)]
    public class WebServerModule : NancyModule
	{
		public WebServerModule()
		{
			ISettings settings = TalredexIoCContainer.TalredexContainer.Resolve<ISettings>();
			IHypermediaCachingProvider hyperMediaCache = TalredexIoCContainer.TalredexContainer.Resolve<IHypermediaCachingProvider>();

			Get["/image_cache/{img}"] = _ =>
			{

                var fullPath = settings.ImgSavePath + "\\" + _.img;
			    
				if (string.IsNullOrEmpty(fullPath) || !IsInsideFolder(settings.ImgSavePath, (string)fullPath) || !File.Exists(fullPath))
				{
				    TalredexLogger.Instance().Warn("Get image from cache File fullPath==null or File not exist " + fullPath);
                    return HttpStatusCode.NotFound;
			    }
				
				Context.Response = new Nancy.Response();

				var info = new FileInfo(fullPath);
				
                var lastModified = info.LastWriteTimeUtc;

				// create a strong entity-tag from the modified ticks
				// new-style format used to avoid any issues with legacy format where
				// : was used to separate, and thus breaking "If-Match" handling
				var etag = "\"" + lastModified.Ticks.ToString("x") + "\"";

                var lastModifiedAsString = lastModified.ToString("R");
				var length = info.Length;

				// EXPERIMENTAL: handle both "If-None-Match" and  "If-Modified-Since" standalone, old clients
				// may only use "If-Modified-Since"
				// New clients should only use "If-None-Match" as If-Modified-Since ignores ETAG and ignores resource time granularity
				// below 1s and hence can return "Not Modified" even if ETAG has changed.
				if (CacheHelpers.ReturnNotModified(etag, lastModified, Context))
				{
                    Context.Response.StatusCode = HttpStatusCode.NotModified;
                    Context.Response.ContentType = null;

                    return Context.Response;
                }
	
				Context.Response.Headers["ETag"] = etag;
				Context.Response.Headers["Last-Modified"] = lastModifiedAsString;
				Context.Response.Headers["Content-Length"] = length.ToString();
				Context.Response.Headers["Content-Disposition"] = "inline;filename=\"" + _.img + "\"";
                Context.Response.Headers["X-Content-Type-Options"] = "nosniff";
                Context.Response.Headers["Accept-Ranges"] = "bytes";
				
				Context.Response.ContentType = MimeTypeProvider.Instance.Get(_.img);
				
				if (length > 0)
				{
					Context.Response.Contents = stream =>
					{
						using (var file = File.OpenRead(fullPath))
						{
							file.CopyTo(stream);
						}
					};
				}
				else
				{
					// Sets statuscode and reason phrase.
					return HttpStatusCode.NoContent;
                }

			    Context.Response.StatusCode = HttpStatusCode.OK;
                return Context.Response;
			};

			//Hypermedia transfer

			Get["/hypermedia"] = _ =>
			{
				TalredexLogger.Instance().Debug("Handler /hypermedia" + Context.Request.Url.Query);

			    if (Context.Request.Query.Count < 1)
			    {
					return HttpStatusCode.NotFound;
			    }

				//it is used for mediastream 
				string hyperCachedFileName = Context.Request.Query["f"].Value;

                var hyperPath = hyperMediaCache.GetItem(hyperCachedFileName) as string;
			    if (string.IsNullOrEmpty(hyperPath) || !File.Exists(hyperPath))
			    {
					TalredexLogger.Instance().Warn("Hypermedia file not found or not in cache: " + hyperPath);
                    return HttpStatusCode.NotFound;
			    }

				
				var shortName = Path.GetFileName(hyperPath);

				Context.Response = new Nancy.Response();
				var info = new FileInfo(hyperPath);

				var lastModified = info.LastWriteTimeUtc;

				// create a strong entity-tag from the modified ticks
				// new-style format used to avoid any issues with legacy format where
				// : was used to separate, and thus breaking "If-Match" handling
				var etag = "\"" + lastModified.Ticks.ToString("x") + "\"";

				var lastModifiedAsString = lastModified.ToString("R");
				var length = info.Length;

				// EXPERIMENTAL: handle both "If-None-Match" and  "If-Modified-Since" standalone, old clients
				// may only use "If-Modified-Since"
				// New clients should only use "If-None-Match" as If-Modified-Since ignores ETAG and ignores resource time granularity
				// below 1s and hence can return "Not Modified" even if ETAG has changed.
				if (CacheHelpers.ReturnNotModified(etag, lastModified, Context))
				{
					Context.Response.StatusCode = HttpStatusCode.NotModified;
					Context.Response.ContentType = null;

					return Context.Response;
				}

				Context.Response.Headers["ETag"] = etag;
				Context.Response.Headers["Last-Modified"] = lastModifiedAsString;
				Context.Response.Headers["Content-Length"] = length.ToString();
				Context.Response.Headers["Content-Disposition"] = "inline;filename=\"" + shortName + "\"";
				Context.Response.Headers["X-Content-Type-Options"] = "nosniff";
				Context.Response.Headers["Accept-Ranges"] = "bytes";

				Context.Response.ContentType = MimeTypeProvider.Instance.Get(shortName);
		

				if (length > 0)
				{
					//stream - wrting to response
					Context.Response.Contents = stream =>
					{
						using (var file = File.OpenRead(hyperPath))
						{
							file.CopyTo(stream);
						}
					};
				}
				else
				{
					return HttpStatusCode.NoContent;
				}

				Context.Response.StatusCode = HttpStatusCode.OK;
				return Context.Response;
				
			};



            Get["/rpc"] = _ => new RpcService().GetRequest(Context);

            Post["/log"] = _ =>
            {
                
                return HttpStatusCode.OK;
			};

	
        }

		private static bool IsInsideFolder(string basePath, string fullPath)
		{
			try
			{
				var baseFull = Path.GetFullPath(basePath + "\\");
				var targetFull = Path.GetFullPath(fullPath);
				return targetFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				return false;
			}
		}

    }
}
