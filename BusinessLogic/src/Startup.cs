/*
 * Sets up the OWIN Web API pipeline with CORS, two routes over the same api/{controller}/{id}
 * template, and JSON-only output. Routes are tried in the order added, so controllers whose names
 * fit the first route's regex never reach the handler, and every other controller falls to the
 * second route.
 */
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using Owin;

namespace BusinessLogic
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            HttpConfiguration config = new HttpConfiguration();
            config.EnableCors();

            // Controllers marked [AllowAnonymous] answer without credentials; every other route passes AuthenticationHandler.
            string anonymous = string.Join("|", typeof(Startup).Assembly.GetTypes()
                .Where(t => typeof(ApiController).IsAssignableFrom(t) && t.IsDefined(typeof(AllowAnonymousAttribute), true))
                .Select(t => t.Name.Substring(0, t.Name.Length - "Controller".Length)));
            // Names are class names minus the Controller suffix, joined with |. With no anonymous
            // controllers the pattern becomes ^(?i)()$, which matches no real name.
            config.Routes.MapHttpRoute("AnonymousApi", "api/{controller}/{id}",
                new { id = RouteParameter.Optional }, new { controller = "^(?i)(" + anonymous + ")$" });
            config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{id}",
                new { id = RouteParameter.Optional }, null,
                HttpClientFactory.CreatePipeline(new HttpControllerDispatcher(config), new DelegatingHandler[] { new AuthenticationHandler() }));

            config.Formatters.Remove(config.Formatters.XmlFormatter);
            // Ignore drops a property that would loop back to an object already being written,
            // instead of failing the response.
            config.Formatters.JsonFormatter.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore;
            app.UseWebApi(config);
        }
    }
}
