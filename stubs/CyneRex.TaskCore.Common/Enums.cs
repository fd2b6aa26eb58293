// Stand-in for CyneRex.TaskCore.Common.Enums: the task status and category kind that the DTOs name.
namespace CyneRex.TaskCore.Common.Enums
{
	/// <summary>
	/// Статус задачи
	/// </summary>
	public enum TaskStatus
	{
		Stopped,
		Running,
		Stopping
	}

	/// <summary>
	/// Вид категории: задачи или подзадачи
	/// </summary>
	public enum TaskCategoryKind
	{
		Task,
		Subtask
	}
}
