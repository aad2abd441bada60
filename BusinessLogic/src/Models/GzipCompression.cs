/*
 * Web API action filter that gzips each response body after the action runs and labels the result
 * as JSON. A nested helper does the compression with Ionic.Zlib.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http.Filters;
using System.Web.Http;
using System.Web;
using Ionic.Zlib;

namespace BusinessLogic.Models
{
    public class GzipCompression : ActionFilterAttribute
    {
        public class CompressionHelper
        {
            public static byte[] GzipByte(byte[] bytes)
            {
                if (bytes == null)
                    return null;

                using (var output = new MemoryStream())
                {
                    // BestSpeed trades output size for speed. The inner using must close before
                    // ToArray so that the gzip trailer gets written, and MemoryStream.ToArray
                    // still returns the data after the stream is closed.
                    using (var gzip = new Ionic.Zlib.GZipStream(output, Ionic.Zlib.CompressionMode.Compress, Ionic.Zlib.CompressionLevel.BestSpeed))
                    {
                        gzip.Write(bytes, 0, bytes.Length);
                    }
                    return output.ToArray();
                }
            }
        }

        public override void OnActionExecuted(HttpActionExecutedContext actionContext)
        {
            if (actionContext.Response == null)
            {
                base.OnActionExecuted(actionContext);
                return;
            }
            var content = actionContext.Response.Content;
            // The body is read synchronously through Result. A null Content becomes a zero-length
            // body that is still sent with the gzip and JSON headers.
            byte[] bytes = content == null ? null : content.ReadAsByteArrayAsync().Result;
            var zlibbedContent = bytes == null ? new byte[0] : CompressionHelper.GzipByte(bytes);
            actionContext.Response.Content = new ByteArrayContent(zlibbedContent);
            actionContext.Response.Content.Headers.Remove("Content-Type");
            actionContext.Response.Content.Headers.Add("Content-encoding", "gzip");
            // Content-Type is set to application/json whatever the action produced.
            actionContext.Response.Content.Headers.Add("Content-Type", "application/json");

            base.OnActionExecuted(actionContext);
        }
    }
}
