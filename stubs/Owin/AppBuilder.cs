// Stand-in for the Owin package's IAppBuilder and a builder for it: here a pipeline is a chain of
// HttpMessageHandlers, each middleware wrapping the one that follows it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Owin
{
	public interface IAppBuilder
	{
		IAppBuilder Use(Func<HttpMessageHandler, HttpMessageHandler> middleware);
	}

	public class AppBuilder : IAppBuilder
	{
		private readonly List<Func<HttpMessageHandler, HttpMessageHandler>> _middleware = new List<Func<HttpMessageHandler, HttpMessageHandler>>();

		public IAppBuilder Use(Func<HttpMessageHandler, HttpMessageHandler> middleware)
		{
			_middleware.Add(middleware);
			return this;
		}

		/// <summary>
		/// Chains the middleware in the order added; a request that passes them all is answered 404.
		/// </summary>
		public HttpMessageHandler Build()
		{
			HttpMessageHandler next = new NotFoundHandler();
			for (var i = _middleware.Count - 1; i >= 0; i--)
				next = _middleware[i](next);
			return next;
		}

		private class NotFoundHandler : HttpMessageHandler
		{
			protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
				=> Task.FromResult(new HttpResponseMessage(HttpStatusCode.NotFound) { RequestMessage = request });
		}
	}
}
