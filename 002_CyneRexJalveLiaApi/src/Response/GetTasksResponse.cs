using System.Text.Json.Serialization;
using CyneRex.JalveLia.Api.Dto;

namespace CyneRex.JalveLia.Api.Response
{
	/// <summary>
	/// Response для запроса задачи
	/// </summary>
	public sealed class GetTasksResponse
	{
        /// <summary>
        /// Количество задач
        /// </summary>
        [JsonPropertyName("totalCount")]
        public int  TotalCount { get; }

		/// <summary>
		/// Задачи
		/// </summary>
		[JsonPropertyName("tasks")]
		public TaskDto[] Tasks { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="GetTasksResponse"/>.
		/// </summary>
		/// <param name="totalCount">Количество задач</param>
		/// <param name="tasks">Список задач.</param>
		public GetTasksResponse(int totalCount, TaskDto[] tasks)
		{
			// The total may exceed the length of Tasks when the result is a single page.
			TotalCount = totalCount;
			Tasks = tasks;
		}
	}
}
