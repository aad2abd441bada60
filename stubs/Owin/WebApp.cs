// Stand-in for the OWIN self-host (Microsoft.Owin.Hosting and Owin), which is not served here.
// WebApp.Start<TStartup>(url) runs TStartup.Configuration(IAppBuilder) and serves the Web API
// HttpServer that UseWebApi was given on System.Net.HttpListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using Owin;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
        IAppBuilder Use(object middleware, params object[] args);
    }

    public static class WebApiAppBuilderExtensions
    {
        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            return builder.Use(new HttpServer(configuration));
        }
    }
}

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            var builder = new AppBuilder();
            var startup = Activator.CreateInstance<TStartup>();
            typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) }).Invoke(startup, new object[] { builder });
            // A startup that registers nothing fails here, where the Katana pipeline would answer
            // every request with 404.
            if (builder.Handler == null) throw new InvalidOperationException("The startup class registered no handler.");
            return new ListenerHost(url, builder.Handler);
        }

        private class AppBuilder : IAppBuilder
        {
            /// <summary>
            /// Always empty here, whereas the Katana host fills Properties with host data such as
            /// its addresses and trace output.
            /// </summary>
            public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
            public HttpMessageHandler Handler { get; private set; }

            public IAppBuilder Use(object middleware, params object[] args)
            {
                // Each call replaces the handler, so only the last middleware is served and
                // anything that is not an HttpMessageHandler throws; the real AppBuilder chains
                // every middleware in the order given.
                Handler = (HttpMessageHandler)middleware;
                return this;
            }
        }

        private class ListenerHost : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly HttpMessageInvoker invoker;

            public ListenerHost(string url, HttpMessageHandler handler)
            {
                invoker = new HttpMessageInvoker(handler, true);
                var prefix = url.EndsWith("/") ? url : url + "/";
                listener.Prefixes.Add(prefix);
                listener.Start();
                Task.Run(Listen);
            }

            private async Task Listen()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch { break; }
                    _ = Task.Run(() => Serve(context));
                }
            }

            private async Task Serve(HttpListenerContext context)
            {
                var response = context.Response;
                try
                {
                    using (var request = ToRequestMessage(context.Request))
                    using (var reply = await invoker.SendAsync(request, CancellationToken.None))
                    {
                        response.StatusCode = (int)reply.StatusCode;
                        if (reply.ReasonPhrase != null) response.StatusDescription = reply.ReasonPhrase;
                        foreach (var header in reply.Headers)
                            AddHeader(response, header.Key, header.Value);
                        byte[] body = reply.Content == null ? new byte[0] : await reply.Content.ReadAsByteArrayAsync();
                        if (reply.Content != null)
                            foreach (var header in reply.Content.Headers)
                                AddHeader(response, header.Key, header.Value);
                        response.ContentLength64 = body.Length;
                        await response.OutputStream.WriteAsync(body, 0, body.Length);
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        response.StatusCode = 500;
                        var text = System.Text.Encoding.UTF8.GetBytes(e.ToString());
                        response.ContentLength64 = text.Length;
                        response.OutputStream.Write(text, 0, text.Length);
                    }
                    catch { }
                }
                finally
                {
                    try { response.Close(); } catch { }
                }
            }

            private static HttpRequestMessage ToRequestMessage(HttpListenerRequest source)
            {
                var request = new HttpRequestMessage(new HttpMethod(source.HttpMethod), source.Url);
                var body = new MemoryStream();
                if (source.HasEntityBody) source.InputStream.CopyTo(body);
                body.Position = 0;
                request.Content = new StreamContent(body);
                foreach (string name in source.Headers.AllKeys)
                {
                    var values = source.Headers.GetValues(name);
                    if (!request.Headers.TryAddWithoutValidation(name, values))
                        request.Content.Headers.TryAddWithoutValidation(name, values);
                }
                return request;
            }

            private static void AddHeader(HttpListenerResponse response, string name, IEnumerable<string> values)
            {
                var value = string.Join(", ", values);
                if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) response.ContentType = value;
                else if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase) || name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)) { }
                else
                {
                    try { response.Headers.Add(name, value); } catch (ArgumentException) { }
                }
            }

            public void Dispose()
            {
                try { listener.Stop(); listener.Close(); } catch { }
                invoker.Dispose();
            }
        }
    }
}
