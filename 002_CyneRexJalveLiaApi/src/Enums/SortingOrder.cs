namespace CyneRex.JalveLia.Api.Enums
{
	/// <summary>
	/// Направление сортировки
	/// </summary>
	public enum SortingOrder
	{
		/// <summary>
		/// По возрастанию
		/// </summary>
		Ascending,

		/// <summary>
		/// По убыванию
		/// </summary>
		Descending
	}
}
