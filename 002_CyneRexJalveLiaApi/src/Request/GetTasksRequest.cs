using System.Text.Json.Serialization;
using CyneRex.JalveLia.Api.Filter;

namespace CyneRex.JalveLia.Api.Request
{
	/// <summary>
	/// Запрос для получения задач
	/// </summary>
	public sealed class GetTasksRequest
	{
		/// <summary>
		/// Фильтра страницы
		/// </summary>
		[JsonPropertyName("pageFilter")]
		public PageFilter PageFilter { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="GetTasksRequest"/>.
		/// </summary>
		/// <param name="pageFilter">Фильтр страницы.</param>
		public GetTasksRequest(PageFilter pageFilter)
		{
			// A null filter is stored as is; how paging then behaves is left to the receiving
			// code.
			PageFilter = pageFilter;
		}
	}
}
