using System.Text.Json.Serialization;
using CyneRex.JalveLia.Api.Dto;

namespace CyneRex.JalveLia.Api.Request
{
	/// <summary>
	/// Запрос для установки настроек задачи
	/// </summary>
	public sealed class SetTaskSettingsRequest
	{
		/// <summary>
		/// Настройки задачи
		/// </summary>
		[JsonPropertyName("taskSettings")]
		public TaskSettingsDto TaskSettings { get; }
		
		/// <summary>
		/// Конструктор для создания экземпляра <see cref="SetTaskSettingsRequest"/>.
		/// </summary>
		/// <param name="taskSettings">Настройки задачи.</param>
		public SetTaskSettingsRequest(TaskSettingsDto taskSettings)
		{
			// Stored as given; a null value is passed on to the receiving code unchecked.
			TaskSettings = taskSettings;
		}
	}
}
