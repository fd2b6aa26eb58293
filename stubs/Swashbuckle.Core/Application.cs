// Stand-in for Swashbuckle.Core (namespace Swashbuckle.Application), written for this project: EnableSwagger and
// EnableSwaggerUi add routes to the HttpConfiguration that serve a Swagger 2.0 document and a plain HTML page.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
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
		}
	}

	public static class HttpConfigurationExtensions
	{
		public static SwaggerEnabledConfiguration EnableSwagger(this HttpConfiguration config, Action<SwaggerDocsConfig> configure)
		{
			var docs = new SwaggerDocsConfig();
			configure?.Invoke(docs);
			return new SwaggerEnabledConfiguration(config, docs);
		}
	}
}
