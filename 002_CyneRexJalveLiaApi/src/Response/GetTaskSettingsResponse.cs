using System.Text.Json.Serialization;
using CyneRex.JalveLia.Api.Dto;

namespace CyneRex.JalveLia.Api.Response
{
	/// <summary>
	/// Response для запроса настроек задачи
	/// </summary>
	public sealed class GetTaskSettingsResponse
	{
		/// <summary>
		/// Настройки задачи
		/// </summary>
		[JsonPropertyName("taskSettings")]
		public TaskSettingsDto TaskSettings { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="GetTaskSettingsResponse"/>.
		/// </summary>
		/// <param name="taskSettings">Настройки задачи.</param>
		public GetTaskSettingsResponse(TaskSettingsDto taskSettings)
		{
			// A null value leaves "taskSettings" out of the JSON entirely.
			TaskSettings = taskSettings;
		}
	}
}
