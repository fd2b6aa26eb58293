using System;
using System.Text.Json.Serialization;

namespace CyneRex.JalveLia.Api.Request
{
	/// <summary>
	/// Запрос для старта задач
	/// </summary>
	public sealed class StartTaskRequest
	{
		/// <summary>
		/// Id запускаемых задач
		/// </summary>
		[JsonPropertyName("ids")]
		public Guid[] Ids { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="StartTaskRequest"/>.
		/// </summary>
		/// <param name="ids">Идентификаторы задач для запуска.</param>
		public StartTaskRequest(Guid[] ids)
		{
			// Stored as given, so the same id may appear more than once.
			Ids = ids;
		}
	}
}
