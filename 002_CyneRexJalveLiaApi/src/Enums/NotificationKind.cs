namespace CyneRex.JalveLia.Api.Enums
{
	/// <summary>
	/// Тип события уведомления
	/// </summary>
	public enum NotificationKind
	{
		/// <summary>
		/// Запись добавлена
		/// </summary>
		Added,

		/// <summary>
		/// Запись изменена
		/// </summary>
		Changed,

		/// <summary>
		/// Запись удалена
		/// </summary>
		Removed
	}
}
