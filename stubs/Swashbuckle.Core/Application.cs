// Stand-in for Swashbuckle.Core (namespace Swashbuckle.Application), written for this project: EnableSwagger and
// EnableSwaggerUi add routes to the HttpConfiguration that serve a Swagger 2.0 document built from the ApiExplorer
// (swagger/docs/{apiVersion}) and a plain HTML page listing its operations (swagger/ui/index).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Description;
using Newtonsoft.Json;
using Swashbuckle.Swagger;

namespace Swashbuckle.Application
{
	public enum DocExpansion { None, List, Full }

	public class SwaggerDocsConfig
	{
		internal readonly List<Func<ISchemaFilter>> SchemaFilters = new List<Func<ISchemaFilter>>();
		internal readonly InfoBuilder Info = new InfoBuilder();
		internal string XmlCommentsPath;
		internal bool EnumsAsStrings, EnumsCamelCase;
		/// <summary>
		/// The default keeps only the scheme, host and port. Swashbuckle's default also appends the
		/// request's virtual path root.
		/// </summary>
		internal Func<HttpRequestMessage, string> RootUrlResolver = req => req.RequestUri.GetLeftPart(UriPartial.Authority);

		public void SchemaFilter<T>() where T : ISchemaFilter, new() => SchemaFilters.Add(() => new T());
		public InfoBuilder SingleApiVersion(string version, string title) { Info.Version = version; Info.Title = title; return Info; }
		public void IncludeXmlComments(string path) => XmlCommentsPath = path;
		public void DescribeAllEnumsAsStrings(bool camelCase = false) { EnumsAsStrings = true; EnumsCamelCase = camelCase; }
		public void RootUrl(Func<HttpRequestMessage, string> rootUrl) => RootUrlResolver = rootUrl;
	}

	public class InfoBuilder
	{
		internal string Version, Title, DescriptionText;
		public InfoBuilder Description(string description) { DescriptionText = description; return this; }
	}

	public class SwaggerUiConfig
	{
		internal Swashbuckle.Application.DocExpansion Expansion;
		public void DocExpansion(Swashbuckle.Application.DocExpansion expansion) => Expansion = expansion;
	}

	public class SwaggerEnabledConfiguration
	{
		private readonly HttpConfiguration _config;
		private readonly SwaggerDocsConfig _docs;
		internal SwaggerEnabledConfiguration(HttpConfiguration config, SwaggerDocsConfig docs) { _config = config; _docs = docs; }

		public void EnableSwaggerUi(Action<SwaggerUiConfig> configure)
		{
			var ui = new SwaggerUiConfig();
			configure?.Invoke(ui);
			_config.Routes.MapHttpRoute("swagger_ui", "swagger/ui/index", null, null, new SwaggerHandler(request =>
			{
				var doc = SwaggerGenerator.Build(_config, _docs, request);
				var info = (Dictionary<string, object>)doc["info"];
				var html = new StringBuilder("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>")
					.Append(SecurityElement.Escape((string)info["title"])).Append("</title></head><body><h1>")
					.Append(SecurityElement.Escape((string)info["title"] + " " + (string)info["version"])).Append("</h1><p><a href=\"../docs/")
					.Append(SecurityElement.Escape((string)info["version"])).Append("\">swagger.json</a></p>");
				// List and Full both open every operation here. In Swashbuckle's UI, List shows
				// the operations collapsed and only Full expands them.
				var open = ui.Expansion == Swashbuckle.Application.DocExpansion.None ? "" : " open";
				foreach (var path in (IDictionary<string, Dictionary<string, object>>)doc["paths"])
					foreach (var operation in path.Value)
						html.Append("<details").Append(open).Append("><summary><b>").Append(operation.Key.ToUpperInvariant()).Append("</b> ")
							.Append(SecurityElement.Escape(path.Key)).Append("</summary><p>")
							.Append(SecurityElement.Escape(((Dictionary<string, object>)operation.Value).TryGetValue("summary", out var s) ? (string)s : ""))
							.Append("</p></details>");
				return new StringContent(html.Append("</body></html>").ToString(), Encoding.UTF8, "text/html");
			}));
		}
	}

	public static class HttpConfigurationExtensions
	{
		public static SwaggerEnabledConfiguration EnableSwagger(this HttpConfiguration config, Action<SwaggerDocsConfig> configure)
		{
			var docs = new SwaggerDocsConfig();
			configure?.Invoke(docs);
			config.Routes.MapHttpRoute("swagger_docs", "swagger/docs/{apiVersion}", null, null, new SwaggerHandler(request =>
				(string)request.GetRouteData().Values["apiVersion"] != docs.Info.Version ? null
				: new StringContent(JsonConvert.SerializeObject(SwaggerGenerator.Build(config, docs, request), Formatting.Indented,
					new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Encoding.UTF8, "application/json")));
			return new SwaggerEnabledConfiguration(config, docs);
		}
	}

	// Answers the route itself instead of dispatching to a controller; no content means 404.
	internal sealed class SwaggerHandler : HttpMessageHandler
	{
		private readonly Func<HttpRequestMessage, HttpContent> _content;
		internal SwaggerHandler(Func<HttpRequestMessage, HttpContent> content) => _content = content;

		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			var content = _content(request);
			return Task.FromResult(new HttpResponseMessage(content == null ? HttpStatusCode.NotFound : HttpStatusCode.OK) { Content = content, RequestMessage = request });
		}
	}

	internal static class SwaggerGenerator
	{
		// A JSON object whose null values are left out.
		private static Dictionary<string, object> Obj(params (string Key, object Value)[] pairs) =>
			pairs.Where(p => p.Value != null).ToDictionary(p => p.Key, p => p.Value);

		internal static Dictionary<string, object> Build(HttpConfiguration config, SwaggerDocsConfig docs, HttpRequestMessage request)
		{
			var xml = new XmlComments(docs.XmlCommentsPath);
			var registry = new SchemaRegistry(docs.SchemaFilters.Select(f => f()).ToList(), docs.EnumsAsStrings, docs.EnumsCamelCase, xml);
			var paths = new SortedDictionary<string, Dictionary<string, object>>();
			foreach (var api in config.Services.GetApiExplorer().ApiDescriptions)
			{
				var relativePath = api.RelativePath.Split('?')[0];
				var method = (api.ActionDescriptor as ReflectedHttpActionDescriptor)?.MethodInfo;
				var methodKey = method == null ? null : XmlComments.Method(method);
				var parameters = new List<object>();
				foreach (var p in api.ParameterDescriptions)
				{
					var type = p.ParameterDescriptor?.ParameterType;
					if (type == null) continue;
					var description = p.Documentation ?? (methodKey == null ? null : xml.Summary(methodKey + "#" + p.Name));
					var inPath = relativePath.Contains("{" + p.Name + "}");
					var schema = registry.GetOrRegister(type);
					if (p.Source == ApiParameterSource.FromBody)
						parameters.Add(Obj(("name", p.Name), ("in", "body"), ("description", description), ("required", !p.ParameterDescriptor.IsOptional), ("schema", schema)));
					else if (schema.@ref != null) // a complex [FromUri] type: one query parameter per property
						parameters.AddRange(SchemaRegistry.Properties(type).Select(prop => Simple(prop.Name, "query", xml.Summary("P:" + XmlComments.Name(type) + "." + prop.Name), false, registry.GetOrRegister(prop.PropertyType))));
					else
						parameters.Add(Simple(p.Name, inPath ? "path" : "query", description, inPath || !p.ParameterDescriptor.IsOptional, schema));
				}
				var responseType = api.ResponseDescription.ResponseType ?? api.ResponseDescription.DeclaredType;
				var noContent = responseType == null || responseType == typeof(void); // a void action has no declared type
				var hasBody = !noContent && !typeof(IHttpActionResult).IsAssignableFrom(responseType) && !typeof(HttpResponseMessage).IsAssignableFrom(responseType);
				var controller = api.ActionDescriptor.ControllerDescriptor.ControllerName;
				if (!paths.TryGetValue("/" + relativePath, out var operations)) paths["/" + relativePath] = operations = new Dictionary<string, object>();
				operations[api.HttpMethod.Method.ToLowerInvariant()] = Obj(
					("tags", new[] { controller }),
					("summary", api.Documentation ?? (methodKey == null ? null : xml.Summary(methodKey))),
					("operationId", controller + "_" + api.ActionDescriptor.ActionName),
					("parameters", parameters),
					("responses", noContent
						? Obj(("204", Obj(("description", "No Content"))))
						: Obj(("200", Obj(("description", "OK"), ("schema", hasBody ? registry.GetOrRegister(responseType) : null))))));
			}
			var root = new Uri(docs.RootUrlResolver(request));
			return Obj(
				("swagger", "2.0"),
				("info", Obj(("version", docs.Info.Version), ("title", docs.Info.Title), ("description", docs.Info.DescriptionText))),
				("host", root.Authority),
				("basePath", root.AbsolutePath.TrimEnd('/').Length == 0 ? null : root.AbsolutePath.TrimEnd('/')),
				("schemes", new[] { root.Scheme }),
				("paths", paths),
				("definitions", registry.Definitions));
		}

		private static Dictionary<string, object> Simple(string name, string location, string description, bool required, Schema schema) =>
			Obj(("name", name), ("in", location), ("description", description), ("required", required),
				("type", schema.type), ("format", schema.format), ("items", schema.items), ("enum", schema.@enum));
	}
}
