using System.Threading.Tasks;
using System.Web.Http;
using CyneRex.JalveLia.Api.Interfaces;
using CyneRex.JalveLia.Api.Request;
using CyneRex.JalveLia.Api.Response;

namespace CyneRex.JalveLia.Api.Controllers
{
	/// <summary>
	/// Эндпоинты управления задачами; событийный поток api/jalvelia/sse отвечает TaskSseMessageHandler
	/// </summary>
	[RoutePrefix("api/jalvelia")]
	public class JalveliaController : ApiController
	{
		private readonly IJalveLiaApiService _service;

		public JalveliaController(IJalveLiaApiService service)
		{
			_service = service;
		}

		/// <summary>
		/// Получить страницу задач
		/// </summary>
		[HttpPost, Route("tasks")]
		public Task<GetTasksResponse> GetTasks(GetTasksRequest request) => _service.GetTasksAsync(request);

		/// <summary>
		/// Получить категории задач
		/// </summary>
		[HttpGet, Route("taskCategories")]
		public Task<GetTaskCategoriesResponse> GetTaskCategories() => _service.GetTaskCategoriesAsync();

		/// <summary>
		/// Получить логи задач
		/// </summary>
		[HttpPost, Route("logs")]
		public Task<GetLogsResponse> GetLogs(GetLogsRequest request) => _service.GetLogsAsync(request);

		/// <summary>
		/// Получить настройки задачи
		/// </summary>
		[HttpGet, Route("taskSettings")]
		public Task<GetTaskSettingsResponse> GetTaskSettings([FromUri] GetTaskSettingsRequest request) => _service.GetTaskSettingsAsync(request);

		/// <summary>
		/// Установить настройки задачи
		/// </summary>
		[HttpPost, Route("taskSettings")]
		public Task SetTaskSettings(SetTaskSettingsRequest request) => _service.SetTaskSettingsAsync(request);

		/// <summary>
		/// Запустить задачи
		/// </summary>
		[HttpPost, Route("tasks/start")]
		public Task StartTask(StartTaskRequest request) => _service.StartTaskAsync(request);

		/// <summary>
		/// Остановить задачи
		/// </summary>
		[HttpPost, Route("tasks/stop")]
		public Task StopTask(StopTaskRequest request) => _service.StopTaskAsync(request);

		/// <summary>
		/// Получить настройки программы
		/// </summary>
		[HttpGet, Route("programSettings")]
		public Task<GetProgramSettingsResponse> GetProgramSettings() => _service.GetProgramSettingsAsync();
	}
}
