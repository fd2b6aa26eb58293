using System;
using System.Text.Json.Serialization;

namespace CyneRex.JalveLia.Api.Request
{
	/// <summary>
	/// Запрос для получения настроек задачи
	/// </summary>
	public sealed class GetTaskSettingsRequest
	{
		/// <summary>
		/// Id задачи
		/// </summary>
		[JsonPropertyName("taskId")]
		public Guid TaskId { get; set; }
	}
}
