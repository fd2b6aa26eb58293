using System.Text.Json.Serialization;
using CyneRex.JalveLia.Api.Dto;

namespace CyneRex.JalveLia.Api.Notification
{
	/// <summary>
	/// Уведомление к JalveLia
	/// </summary>
	public sealed class JalveLiaNotification
	{
		/// <summary>
		/// Список уведомлений задач
		/// </summary>
		[JsonPropertyName("taskNotifications")]
		public TaskNotification[] TaskNotifications { get; }

		/// <summary>
		/// Список уведомлений логов
		/// </summary>
		[JsonPropertyName("logNotifications")]
		public LogNotification[] LogNotifications { get; }

		/// <summary>
		/// Список уведомлений категорий
		/// </summary>
		[JsonPropertyName("taskCategoryNotifications")]
		public TaskCategoryNotification[] TaskCategoryNotifications { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="JalveLiaNotification"/>.
		/// </summary>
		/// <param name="taskNotifications">Уведомления о задачах.</param>
		/// <param name="logNotifications">Уведомления о логах.</param>
		/// <param name="taskCategoryNotifications">Уведомления о категориях задач.</param>
		public JalveLiaNotification(
			TaskNotification[] taskNotifications = null,
			LogNotification[] logNotifications = null,
			TaskCategoryNotification[] taskCategoryNotifications = null)
		{
			// Any list left null is omitted from the JSON, so a client should treat a missing list
			// as empty.
			TaskNotifications = taskNotifications;
			// Each notification can carry any mix of the three lists at once.
			LogNotifications = logNotifications;
			// All three parameters default to null, so a notification can carry just one kind of
			// change.
			TaskCategoryNotifications = taskCategoryNotifications;
		}
	}
}
