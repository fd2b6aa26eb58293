using System.Text.Json.Serialization;
using CyneRex.JalveLia.Api.Dto;

namespace CyneRex.JalveLia.Api.Response
{
	/// <summary>
	/// Response логов
	/// </summary>
	public sealed class GetLogsResponse
	{
		/// <summary>
		/// Логи
		/// </summary>
		[JsonPropertyName("logs")]
		public LogDto[] Logs { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="GetLogsResponse"/>.
		/// </summary>
		/// <param name="logs">Список логов.</param>
		public GetLogsResponse(LogDto[] logs)
		{
			// The array is stored as given; a null array leaves "logs" out, because the formatter
			// drops null values.
			Logs = logs;
		}
	}
}
