// Stand-in for Microsoft.Owin.Hosting's WebApp.Start: an HttpListener server that passes each request
// through the pipeline the startup builds and writes the answer out as it is produced.
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Owin;

namespace Microsoft.Owin.Hosting
{
	public static class WebApp
	{
		public static IDisposable Start(string url, Action<IAppBuilder> startup)
		{
			var app = new AppBuilder();
			startup(app);
			return new Server(url, app.Build());
		}

		private sealed class Server : IDisposable
		{
			private readonly HttpListener _listener = new HttpListener();
			private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
			private readonly HttpMessageInvoker _pipeline;

			public Server(string url, HttpMessageHandler pipeline)
			{
				_pipeline = new HttpMessageInvoker(pipeline);
				_listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
				_listener.Start();
				Task.Run(Listen);
			}

			private async Task Listen()
			{
				while (_listener.IsListening)
				{
					HttpListenerContext context;
					try { context = await _listener.GetContextAsync(); }
					catch (Exception) { return; }
					var _ = Serve(context);
				}
			}

			private async Task Serve(HttpListenerContext context)
			{
				var response = context.Response;
				try
				{
					var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url);
					if (context.Request.HasEntityBody)
						request.Content = new StreamContent(context.Request.InputStream);
					foreach (var name in context.Request.Headers.AllKeys)
					{
						var values = context.Request.Headers.GetValues(name);
						if (!request.Headers.TryAddWithoutValidation(name, values))
							request.Content?.Headers.TryAddWithoutValidation(name, values);
					}

					using (var answer = await _pipeline.SendAsync(request, _cancellation.Token))
					{
						response.StatusCode = (int)answer.StatusCode;
						var headers = answer.Content == null ? answer.Headers : answer.Headers.Concat(answer.Content.Headers);
						foreach (var header in headers)
						{
							if (header.Key == "Content-Length" || header.Key == "Transfer-Encoding")
								continue;
							response.Headers.Add(header.Key, string.Join(", ", header.Value));
						}
						var length = answer.Content?.Headers.ContentLength;
						if (answer.Content == null || length.HasValue)
							response.ContentLength64 = length ?? 0;
						else
							response.SendChunked = true;
						// Copied straight to the connection, so a streamed answer reaches the client write by write.
						if (answer.Content != null)
							await answer.Content.CopyToAsync(response.OutputStream);
					}
					response.Close();
				}
				catch (Exception)
				{
					response.Abort();
				}
			}

			/// <summary>
			/// Cancels the open requests, then stops listening.
			/// </summary>
			public void Dispose()
			{
				_cancellation.Cancel();
				_listener.Close();
			}
		}
	}
}
