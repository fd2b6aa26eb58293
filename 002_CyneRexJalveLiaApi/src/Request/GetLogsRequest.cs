using System;
using System.Text.Json.Serialization;

namespace CyneRex.JalveLia.Api.Request
{
	/// <summary>
	/// Запрос для логов задачи
	/// </summary>
	public sealed class GetLogsRequest
	{
		/// <summary>
		/// Id задач
		/// </summary>
		[JsonPropertyName("taskIds")]
		public Guid[] TaskIds { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="GetLogsRequest"/>.
		/// </summary>
		/// <param name="taskIds">Идентификаторы задач.</param>
		public GetLogsRequest(Guid[] taskIds)
		{
			// Stored as given; a null or empty array is passed on unchecked.
			TaskIds = taskIds;
		}
	}
}
