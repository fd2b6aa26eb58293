using System.Text.Json.Serialization;

namespace CyneRex.JalveLia.Api.Filter
{
	/// <summary>
	/// Фильтр для страниц
	/// </summary>
	public sealed class PageFilter
    {
        /// <summary>
        /// Пропуск результата
        /// </summary>
        [JsonPropertyName("skipCount")]
        public int? SkipCount { get; }

        /// <summary>
        /// Количество результата
        /// </summary>
        [JsonPropertyName("maxResultCount")]
        public int? MaxResultCount { get; }

        /// <summary>
        /// Список сортировок
        /// </summary>
        [JsonPropertyName("sortings")]
        public Sorting[] Sortings { get; }

        /// <summary>
        /// Список фильтров
        /// </summary>
        [JsonPropertyName("filters")]
        public Filter[] Filters { get; }

        /// <summary>
        /// Список полей для поиска
        /// </summary>
        [JsonPropertyName("searchFields")]
        public string[] SearchFields { get; }

        /// <summary>
        /// Текст для поиска
        /// </summary>
        [JsonPropertyName("search")]
        public string Search { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="PageFilter"/>.
		/// </summary>
		/// <param name="skipCount">Количество пропускаемых записей.</param>
		/// <param name="maxResultCount">Количество записей на выборку.</param>
		/// <param name="sortings">Список сортировок.</param>
		/// <param name="filters">Список фильтров.</param>
		/// <param name="searchFields">Список полей для поиска.</param>
		/// <param name="search">Текст поиска.</param>
		public PageFilter(
			int? skipCount,
			int? maxResultCount,
			Sorting[] sortings,
			Filter[] filters,
			string[] searchFields,
			string search)
		{
			// Null in SkipCount or MaxResultCount means no value was given.
			SkipCount = skipCount;
			MaxResultCount = maxResultCount;
			// The order of Sortings is kept as sent, so earlier entries can take priority.
			Sortings = sortings;
			Filters = filters;
			// SearchFields are the properties that Search is applied to.
			SearchFields = searchFields;
			Search = search;
		}
	}
}
