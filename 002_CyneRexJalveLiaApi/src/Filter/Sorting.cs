using System.Text.Json.Serialization;
using CyneRex.JalveLia.Api.Enums;

namespace CyneRex.JalveLia.Api.Filter
{
	/// <summary>
	/// Сортировка записей
	/// </summary>
	public sealed class Sorting
	{
		/// <summary>
		/// Поле
		/// </summary>
		[JsonPropertyName("field")]
		public string Field { get; }

		/// <summary>
		/// Режим сортировки
		/// </summary>
		[JsonPropertyName("sortingOrder")]
		public SortingOrder SortingOrder { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="Sorting"/>.
		/// </summary>
		/// <param name="field">Поле сортировки.</param>
		/// <param name="sortingOrder">Направлкние сортировки.</param>
		public Sorting( string field, SortingOrder sortingOrder)
		{ 
			// The order is sent as an enum name because of the string enum converter.
			Field = field;
			SortingOrder = sortingOrder;
		}
	}
}
