using System;
using System.Text.Json.Serialization;

namespace CyneRex.JalveLia.Api.Request
{
	/// <summary>
	/// Запрос для остановки задач
	/// </summary>
	public sealed class StopTaskRequest
	{
		/// <summary>
		/// Id останавливаемых задач
		/// </summary>
		[JsonPropertyName("ids")]
		public Guid[] Ids { get; }

		/// <summary>
		/// Флаг, указывающий, требуется ли принудительная остановка.
		/// </summary>
		[JsonPropertyName("forceStop")]
		public bool ForceStop { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="StopTaskRequest"/>.
		/// </summary>
		/// <param name="ids">Идентификаторы задач для остановки.</param>
		/// <param name="forceStop">Требуется ли принудительная остановка.</param>
		public StopTaskRequest(Guid[] ids, bool forceStop)
		{
			Ids = ids;
			// Left false when the field is missing from the JSON.
			ForceStop = forceStop;
		}
	}
}
