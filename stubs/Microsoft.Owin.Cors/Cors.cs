// Stand-in for Microsoft.Owin.Cors: UseCors answers preflight requests from allowed origins and adds
// the allow-origin header to the answers of their other requests.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Owin.Cors;

namespace Microsoft.Owin.Cors
{
	public class CorsOptions
	{
		/// <summary>
		/// Any origin, method and header, with credentials.
		/// </summary>
		public static CorsOptions AllowAll => new CorsOptions { AllowsOrigin = origin => true };

		internal Func<string, bool> AllowsOrigin { get; private set; }
	}

	internal class CorsHandler : DelegatingHandler
	{
		private readonly CorsOptions _options;

		public CorsHandler(CorsOptions options, HttpMessageHandler next) : base(next) => _options = options;

		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			var origin = request.Headers.TryGetValues("Origin", out var origins) ? origins.First() : null;
			if (origin == null || !_options.AllowsOrigin(origin))
				return await base.SendAsync(request, cancellationToken);

			HttpResponseMessage response;
			if (request.Method == HttpMethod.Options && request.Headers.TryGetValues("Access-Control-Request-Method", out var method))
			{
				response = new HttpResponseMessage(HttpStatusCode.OK) { RequestMessage = request };
				response.Headers.Add("Access-Control-Allow-Methods", method);
				if (request.Headers.TryGetValues("Access-Control-Request-Headers", out var headers))
					response.Headers.Add("Access-Control-Allow-Headers", headers);
			}
			else
			{
				response = await base.SendAsync(request, cancellationToken);
			}
			response.Headers.Add("Access-Control-Allow-Origin", origin);
			// This header is always sent here. The library sends it only when the policy's
			// SupportsCredentials is set.
			response.Headers.Add("Access-Control-Allow-Credentials", "true");
			return response;
		}
	}
}

namespace Owin
{
	public static class CorsExtensions
	{
		public static IAppBuilder UseCors(this IAppBuilder app, CorsOptions options)
			=> app.Use(next => new CorsHandler(options, next));
	}
}
