using System.Text.Json.Serialization;
using CyneRex.JalveLia.Api.Dto;
using CyneRex.JalveLia.Api.Enums;

namespace CyneRex.JalveLia.Api.Notification
{
	/// <summary>
	/// Уведомление об изменении категории задачи
	/// </summary>
	public sealed class TaskCategoryNotification
	{
		/// <summary>
		/// Тип события
		/// </summary>
		[JsonPropertyName("kind")]
		public NotificationKind Kind { get; }

		/// <summary>
		/// Данные уведомления
		/// </summary>
		[JsonPropertyName("data")]
		public TaskCategoryDto Data { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="TaskCategoryNotification"/>.
		/// </summary>
		/// <param name="kind">Тип события.</param>
		/// <param name="data">Данные события.</param>
		public TaskCategoryNotification(NotificationKind kind, TaskCategoryDto data)
		{
			// Kind says what happened and Data holds the category as it is after that change.
			Kind = kind;
			// Nested child categories are serialized along with the category.
			Data = data;
		}
	}
}
