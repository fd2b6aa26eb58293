using System;
using System.Text.Json.Serialization;
using CyneRex.TaskCore.Common.Enums;

namespace CyneRex.JalveLia.Api.Dto
{
	/// <summary>
	/// Описывает категорию задачи
	/// </summary>
	public sealed class TaskCategoryDto
	{
		/// <summary>
		/// Id категории
		/// </summary>
		[JsonPropertyName("categoryId")]
		public Guid CategoryId { get; }

		/// <summary>
		/// Название категории
		/// </summary>
		[JsonPropertyName("name")]
		public string Name { get; }

		/// <summary>
		/// Количество задач\подзадач
		/// </summary>
		[JsonPropertyName("count")]
		public int Count { get; }

		/// <summary>
		/// Тип задания
		/// </summary>
		[JsonPropertyName("kind")]
		public TaskCategoryKind Kind { get; }

		/// <summary>
		/// Дочерние категории
		/// </summary>
		[JsonPropertyName("childs")]
		public TaskCategoryDto[] Childs { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="TaskCategoryDto"/>.
		/// </summary>
		/// <param name="categoryId">Идентификатор категории.</param>
		/// <param name="name">Название категории.</param>
		/// <param name="count">Количество задач/подзадач.</param>
		/// <param name="kind">Вид категории.</param>
		/// <param name="childs">Дочерние категории.</param>
		public TaskCategoryDto(
			Guid categoryId,
			string name,
			int count,
			TaskCategoryKind kind,
			TaskCategoryDto[] childs)
		{
			// The parameter name matches the JSON key "categoryId", so it binds when read from JSON.
			CategoryId = categoryId;
			Name = name;
			Count = count;
			Kind = kind;
			// Childs nests the same type, so the tree may be of any depth; null means no children
			// and is left out of the JSON.
			Childs = childs;
		}
	}
}
