using System.Text.Json.Serialization;
using CyneRex.JalveLia.Api.Dto;

namespace CyneRex.JalveLia.Api.Response
{
	/// <summary>
	/// Response для запроса категорий задач
	/// </summary>
	public sealed class GetTaskCategoriesResponse
	{
        /// <summary>
        /// Категории задач
        /// </summary>
        [JsonPropertyName("taskCategories")]
        public TaskCategoryDto[] TaskCategories { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="GetTaskCategoriesResponse"/>.
		/// </summary>
		/// <param name="taskCategories">Категории задач.</param>
		public GetTaskCategoriesResponse(TaskCategoryDto[] taskCategories)
		{
			// The array is the top level of the category tree; each item may hold child
			// categories.
			TaskCategories = taskCategories;
		}
	}
}
