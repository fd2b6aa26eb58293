// Stand-in for Microsoft.AspNet.WebApi.Versioning: ApiVersion, ApiVersioningOptions and AddApiVersioning,
// which reads the version from the "api-version" query parameter. Controllers here declare no versions,
// so the default version is the only one supported.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Web.Http;
using Microsoft.Web.Http.Versioning;

namespace Microsoft.Web.Http
{
	public sealed class ApiVersion : IEquatable<ApiVersion>
	{
		public ApiVersion(int majorVersion, int minorVersion)
		{
			MajorVersion = majorVersion;
			MinorVersion = minorVersion;
		}

		public int MajorVersion { get; }

		public int MinorVersion { get; }

		/// <summary>
		/// Reads "major" or "major.minor".
		/// </summary>
		public static bool TryParse(string text, out ApiVersion version)
		{
			var parts = text.Split('.');
			var minor = 0;
			// Only "major" or "major.minor" parses here. The library also reads date versions and
			// status suffixes such as "1.0-beta".
			version = parts.Length <= 2 && int.TryParse(parts[0], out var major) && (parts.Length == 1 || int.TryParse(parts[1], out minor))
				? new ApiVersion(major, minor) : null;
			return version != null;
		}

		public bool Equals(ApiVersion other) => other != null && other.MajorVersion == MajorVersion && other.MinorVersion == MinorVersion;

		public override bool Equals(object obj) => Equals(obj as ApiVersion);

		public override int GetHashCode() => MajorVersion * 397 ^ MinorVersion;

		public override string ToString() => MajorVersion + "." + MinorVersion;
	}
}

namespace Microsoft.Web.Http.Versioning
{
	public class ApiVersioningOptions
	{
		public ApiVersion DefaultApiVersion { get; set; } = new ApiVersion(1, 0);

		public bool AssumeDefaultVersionWhenUnspecified { get; set; }

		public bool ReportApiVersions { get; set; }
	}

	internal class ApiVersionHandler : DelegatingHandler
	{
		private readonly ApiVersioningOptions _options;

		public ApiVersionHandler(ApiVersioningOptions options) => _options = options;

		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			var text = request.GetQueryNameValuePairs().FirstOrDefault(p => string.Equals(p.Key, "api-version", StringComparison.OrdinalIgnoreCase)).Value;
			HttpResponseMessage response;
			if (text == null && !_options.AssumeDefaultVersionWhenUnspecified)
				response = request.CreateErrorResponse(HttpStatusCode.BadRequest, "An API version is required, but was not specified.");
			else if (text != null && !(ApiVersion.TryParse(text, out var version) && version.Equals(_options.DefaultApiVersion)))
				response = request.CreateErrorResponse(HttpStatusCode.BadRequest, $"The HTTP resource that matches the request URI '{request.RequestUri}' does not support the API version '{text}'.");
			else
				response = await base.SendAsync(request, cancellationToken);
			if (_options.ReportApiVersions)
				response.Headers.Add("api-supported-versions", _options.DefaultApiVersion.ToString());
			return response;
		}
	}
}

namespace System.Web.Http
{
	public static class ApiVersioningHttpConfigurationExtensions
	{
		public static void AddApiVersioning(this HttpConfiguration configuration, Action<ApiVersioningOptions> setupAction)
		{
			var options = new ApiVersioningOptions();
			setupAction(options);
			configuration.MessageHandlers.Add(new ApiVersionHandler(options));
		}
	}
}
