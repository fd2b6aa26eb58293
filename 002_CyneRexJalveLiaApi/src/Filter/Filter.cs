using System.Text.Json.Serialization;

namespace CyneRex.JalveLia.Api.Filter
{
	/// <summary>
	/// Поиск по полю
	/// </summary>
	public sealed class Filter
	{
		/// <summary>
		/// Поле
		/// </summary>
		[JsonPropertyName("field")]
		public string Field { get; }

		/// <summary>
		/// Текст для поиска
		/// </summary>
		[JsonPropertyName("search")]
		public string Search { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="Filter"/>.
		/// </summary>
		/// <param name="field">Поле поиска.</param>
		/// <param name="search">Текст поиска.</param>
		public Filter( string field, string search)
		{ 
			// Field names a property to match; Search holds the text to look for in it.
			Field = field;
			Search = search;
		}
	}
}
