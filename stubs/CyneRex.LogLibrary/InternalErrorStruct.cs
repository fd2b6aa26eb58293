// Stand-in for CyneRex.LogLibrary's InternalErrorStruct: only the log record type that LogDto names.
namespace CyneRex.LogLibrary
{
	public struct InternalErrorStruct
	{
		/// <summary>
		/// Тип записи лога
		/// </summary>
		public enum ErrorType
		{
			Info,
			Warning,
			Error
		}
	}
}
