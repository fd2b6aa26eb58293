/*
 * Builds the OWIN Web API pipeline around a service provider. Controllers and other services
 * resolve through DefaultDependencyResolver, and JSON is read and written by
 * TaskTextJsonFormatter. TaskSseMessageHandler turns requests to paths ending in "/sse" into event
 * streams, and attribute routes are served with API versioning and Swagger documentation. CORS
 * admits any origin and is added before Web API so it applies to every request.
 */
using Owin;
using System.IO;
using System.Net.Http.Formatting;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Web.Http;
using JsonSerializer = System.Text.Json.JsonSerializer;
using Microsoft.Owin.Cors;
using System;
using CyneRex.JalveLia.Api.Helpers;
using Microsoft.Web.Http;
using Microsoft.Web.Http.Versioning;
using Swashbuckle.Application;

namespace CyneRex.JalveLia.Api
{
    public class WebApiStartup
    {
        private readonly IServiceProvider _provider;

        /// <summary>
        /// Takes the provider built from the services that AddJalveLiaApi filled.
        /// </summary>
        public WebApiStartup(IServiceProvider provider)
        {
            _provider = provider;
        }

        public void Configuration(IAppBuilder app)
        {
            var config = new HttpConfiguration();
            config.DependencyResolver = new DefaultDependencyResolver(_provider);
            // Clearing first removes Web API's default formatters, leaving TaskTextJsonFormatter
            // as the only one.
            config.Formatters.Clear();
            config.Formatters.Add(new TaskTextJsonFormatter());
            config.MessageHandlers.Add(new TaskSseMessageHandler());
            config.AddApiVersioning(ConfigureApiVersioning);
            config.MapHttpAttributeRoutes();
            config.EnableSwagger(ConfigureSwaggerDocs).EnableSwaggerUi(ConfigureSwaggerUi);

            app.UseCors(CorsOptions.AllowAll);
            app.UseWebApi(config);
        }

        private static string GetXmlCommentsPath()
        {
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // The documentation file is expected to be named after the assembly, for example
            // "CyneRex.JalveLia.Api.XML".
            var xmlFile = typeof(WebApiStartup).Assembly.GetName().Name + ".XML";

            var path1 = Path.Combine(baseDir, xmlFile);
            if (File.Exists(path1)) return path1;

            // If the file exists in neither place, the bin path is still returned.
            var path2 = Path.Combine(baseDir, "bin", xmlFile);
            return path2;
        }

        private static void ConfigureApiVersioning(ApiVersioningOptions options)
        {
            options.DefaultApiVersion = new ApiVersion(1, 0);
            // Requests without a version are handled as 1.0, and responses report the supported
            // versions in headers.
            options.AssumeDefaultVersionWhenUnspecified = true;
            options.ReportApiVersions = true;
        }

        private static void ConfigureSwaggerDocs(SwaggerDocsConfig c)
        {
            c.SchemaFilter<CamelCaseSchemaFilter>();
            c.SingleApiVersion("v1", "JalveLia API").Description("API for task management in JalveLia");
            c.IncludeXmlComments(GetXmlCommentsPath());
            // Passing false lists enum values by their declared names, not camel-cased.
            c.DescribeAllEnumsAsStrings(false);
            // Swagger URLs use the scheme, host and port of the incoming request.
            c.RootUrl(req => req.RequestUri.GetLeftPart(UriPartial.Authority));
        }

        private static void ConfigureSwaggerUi(SwaggerUiConfig c)
        {
            c.DocExpansion(DocExpansion.List);
        }
    }
}
