using System.Threading.Tasks;
using CyneRex.JalveLia.Api.Request;
using CyneRex.JalveLia.Api.Response;

namespace CyneRex.JalveLia.Api.Interfaces
{
	/// <summary>
	/// Сервис, который передаёт хост-программа и который обслуживает запросы API
	/// </summary>
	public interface IJalveLiaApiService
	{
		/// <summary>
		/// Получить страницу задач
		/// </summary>
		Task<GetTasksResponse> GetTasksAsync(GetTasksRequest request);

		/// <summary>
		/// Получить категории задач
		/// </summary>
		Task<GetTaskCategoriesResponse> GetTaskCategoriesAsync();

		/// <summary>
		/// Получить логи задач
		/// </summary>
		Task<GetLogsResponse> GetLogsAsync(GetLogsRequest request);

		/// <summary>
		/// Получить настройки задачи
		/// </summary>
		Task<GetTaskSettingsResponse> GetTaskSettingsAsync(GetTaskSettingsRequest request);

		/// <summary>
		/// Установить настройки задачи
		/// </summary>
		Task SetTaskSettingsAsync(SetTaskSettingsRequest request);

		/// <summary>
		/// Запустить задачи
		/// </summary>
		Task StartTaskAsync(StartTaskRequest request);

		/// <summary>
		/// Остановить задачи
		/// </summary>
		Task StopTaskAsync(StopTaskRequest request);

		/// <summary>
		/// Получить настройки программы
		/// </summary>
		Task<GetProgramSettingsResponse> GetProgramSettingsAsync();
	}
}
