/*
 * Intercepts any request whose path ends in "/sse" and answers it with a chunked text/event-stream
 * response instead of passing it down the pipeline. While the connection stays open, each such
 * stream is held as a TaskSseClient in a static dictionary under a fresh GUID. SendEventToAll
 * frames data as an SSE message and writes it to every registered client.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace CyneRex.JalveLia.Api
{
	public class TaskSseMessageHandler : DelegatingHandler
	{
		private static readonly ConcurrentDictionary<string, TaskSseClient> Clients = new ConcurrentDictionary<string, TaskSseClient>();

		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			if (request.RequestUri.AbsolutePath.EndsWith("/sse"))
			{
				var response = request.CreateResponse();
				response.Content = new SseContent(request, cancellationToken);
				response.Headers.TransferEncodingChunked = true;
				return response;
			}

			return await base.SendAsync(request, cancellationToken);
		}

		public static void SendEventToAll(string data)
		{
			// For example, data "x" becomes "event: message\ndata: x\n\n", and the blank line ends
			// the event.
			var eventData = "event: message\n" + "data: " + data + "\n\n";
			foreach (var client in Clients.Values)
			{
				client.SendEvent(eventData).ConfigureAwait(false);
			}
		}

		private class SseContent : PushStreamContent
		{
			private static readonly Logger _log = NLog.LogManager.GetCurrentClassLogger();

			public SseContent(HttpRequestMessage request, CancellationToken cancellationToken) : base(async (stream, content, context) =>
			{
				var clientId = Guid.NewGuid().ToString();
				var client = new TaskSseClient(stream, cancellationToken);
				Clients.TryAdd(clientId, client);

				try
				{
					await client.KeepConnectionOpen();
				}
				catch (Exception e)
				{
					_log.Error(e, nameof(SseContent));
				}
				finally
				{
					// Removal in finally keeps a closed connection from receiving further events.
					Clients.TryRemove(clientId, out var _);
				}
			}, "text/event-stream")
			{ }
		}
	}
}
