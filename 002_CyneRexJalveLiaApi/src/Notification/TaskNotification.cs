using System.Text.Json.Serialization;
using CyneRex.JalveLia.Api.Dto;
using CyneRex.JalveLia.Api.Enums;

namespace CyneRex.JalveLia.Api.Notification
{
	/// <summary>
	/// Уведомление об изменении задачи
	/// </summary>
	public sealed class TaskNotification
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
		public TaskDto Data { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="TaskNotification"/>.
		/// </summary>
		/// <param name="kind">Тип события.</param>
		/// <param name="data">Данные события.</param>
		public TaskNotification(NotificationKind kind, TaskDto data)
		{
			// The kind is written as its name through JsonStringEnumConverter.
			Kind = kind;
			// Data holds the full task, not just the fields that changed.
			Data = data;
		}
	}
}
