/*
 * Writes text events to one open response stream and holds that stream open until the token is
 * cancelled. KeepConnectionOpen first sends a line with the local time in round-trip format, then
 * checks for cancellation every second; when it ends, the writer and the stream are disposed.
 * Meanwhile SendEvent may be called from other threads, and it serializes writes through a
 * semaphore.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace CyneRex.JalveLia.Api
{
	/// <summary>
	/// Клиент для отправки Server-Sent Event
	/// </summary>
	internal class TaskSseClient
	{
		private readonly Stream _stream;

		private readonly StreamWriter _writer;

		private readonly CancellationToken _cancellationToken;

		/// <summary>
		/// One event is written at a time: the writer throws on a write that starts while another is pending.
		/// </summary>
		private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);

		private readonly Logger _log = NLog.LogManager.GetCurrentClassLogger();

		public TaskSseClient(Stream stream, CancellationToken cancellationToken)
		{
			_stream = stream;
			// No byte-order mark is written, and each event is flushed explicitly.
			_writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = false };

			_cancellationToken = cancellationToken;
		}

		public async Task KeepConnectionOpen()
		{
			try
			{
				await SendEvent("connected: " + DateTime.Now.ToString("o"));
				while (!_cancellationToken.IsCancellationRequested)
				{
					await Task.Delay(1000, _cancellationToken);
				}
			}
			catch (OperationCanceledException)
			{ }
			finally
			{
				_writer.Dispose();
				_stream.Dispose();
			}
		}

		public async Task SendEvent(string data)
		{
			await _sendLock.WaitAsync();
			try
			{
				await _writer.WriteLineAsync(data);
				await _writer.FlushAsync();
			}
			catch (Exception e)
			{
				_log.Error(e, nameof(TaskSseClient) + '.' + nameof(SendEvent));
			}
			finally
			{
				_sendLock.Release();
			}
		}
	}
}
