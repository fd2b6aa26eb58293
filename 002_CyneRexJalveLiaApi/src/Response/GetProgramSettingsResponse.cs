using System.Text.Json.Serialization;
using CyneRex.JalveLia.Api.Dto;

namespace CyneRex.JalveLia.Api.Response
{
	/// <summary>
	/// Response для запроса настроек программы
	/// </summary>
	public sealed class GetProgramSettingsResponse
	{
		/// <summary>
		/// Максимальное количество логов на задачу
		/// (0 - логи сохраняются бесконечно)
		/// </summary>
		[JsonPropertyName("maxLogQuantityPerTask")]
		public int MaxLogQuantityPerTask { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="GetProgramSettingsResponse"/>.
		/// </summary>
		/// <param name="maxLogQuantityPerTask">Максимальное количество логов на задачу.</param>
		public GetProgramSettingsResponse(int maxLogQuantityPerTask)
		{
			// Stored as given; negative values are not rejected here.
			MaxLogQuantityPerTask = maxLogQuantityPerTask;
		}
	}
}
