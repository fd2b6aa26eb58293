using System.Text.Json.Serialization;
using CyneRex.JalveLia.Api.Dto;
using CyneRex.JalveLia.Api.Enums;

namespace CyneRex.JalveLia.Api.Notification
{
	/// <summary>
	/// Уведомление об изменении лога
	/// </summary>
	public sealed class LogNotification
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
		public LogDto Data { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="LogNotification"/>.
		/// </summary>
		/// <param name="kind">Тип события.</param>
		/// <param name="data">Данные события.</param>
		public LogNotification(NotificationKind kind, LogDto data)
		{
			// The kind is written as an enum name, such as "Added", not a number, because of the
			// string enum converter.
			Kind = kind;
			Data = data;
		}
 	}
}
