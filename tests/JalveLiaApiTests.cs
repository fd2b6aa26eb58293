using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using CyneRex.JalveLia.Api;
using CyneRex.JalveLia.Api.Dto;
using CyneRex.JalveLia.Api.Interfaces;
using CyneRex.JalveLia.Api.Request;
using CyneRex.JalveLia.Api.Response;
using CyneRex.LogLibrary;
using CyneRex.TaskCore.Common.Enums;
using TaskStatus = CyneRex.TaskCore.Common.Enums.TaskStatus;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Owin.Hosting;
using Xunit;

namespace Program.Tests
{
	public class JalveLiaApiTests : IDisposable
	{
		/// <summary>
		/// The fake service returns this id and the tests send it, so both ends can be matched in
		/// the assertions.
		/// </summary>
		private static readonly Guid Id = Guid.NewGuid();
		private readonly FakeService _service = new FakeService();
		private readonly IDisposable _app;
		private readonly HttpClient _client;

		public JalveLiaApiTests()
		{
			// Binding port 0 lets the system pick a free loopback port. The listener is stopped
			// again so that HttpListener can take that port.
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			var url = $"http://localhost:{((IPEndPoint)port.LocalEndpoint).Port}/";
			port.Stop();
			var provider = new ServiceCollection().AddJalveLiaApi(p => _service).BuildServiceProvider();
			_app = WebApp.Start(url, new WebApiStartup(provider).Configuration);
			_client = new HttpClient { BaseAddress = new Uri(url) };
		}

		public void Dispose()
		{
			_app.Dispose();
			_client.Dispose();
		}

		private async Task<string> Send(string path, string json = null)
		{
			var response = await (json == null ? _client.GetAsync(path) : _client.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")));
			// A failing route fails here and reports its path and status, not a later parse error.
			Assert.True(response.IsSuccessStatusCode, path + " " + response.StatusCode);
			return await response.Content.ReadAsStringAsync();
		}

		[Fact]
		public async Task EachRouteReachesItsServiceMemberWithCamelCaseJsonAndEnumNames()
		{
			// The expected text has a space after the colon, so the answers must be written as
			// indented JSON, with camelCase names and enum names.
			Assert.Contains("\"status\": \"Running\"", await Send("api/jalvelia/tasks", "{\"pageFilter\":{\"sortings\":[{\"field\":\"name\",\"sortingOrder\":\"Descending\"}]}}"));
			// Enums arrive as names, so System.Text.Json needs the string enum converter to read
			// them back.
			var categories = JsonSerializer.Deserialize<GetTaskCategoriesResponse>(await Send("api/jalvelia/taskCategories"), new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } });
			Assert.Equal(Id, categories.TaskCategories[0].CategoryId);
			Assert.Contains("\"messageType\": \"Warning\"", await Send("api/jalvelia/logs", $"{{\"taskIds\":[\"{Id}\"]}}"));
			Assert.Contains("\"maxThreadQuantity\": 2", await Send("api/jalvelia/taskSettings?taskId=" + Id));
			await Send("api/jalvelia/taskSettings", $"{{\"taskSettings\":{{\"taskId\":\"{Id}\",\"maxThreadQuantity\":3}}}}");
			await Send("api/jalvelia/tasks/start", $"{{\"ids\":[\"{Id}\"]}}");
			await Send("api/jalvelia/tasks/stop", $"{{\"ids\":[\"{Id}\"],\"forceStop\":true}}");
			Assert.Contains("\"maxLogQuantityPerTask\": 7", await Send("api/jalvelia/programSettings"));
			// The order matters. Each entry carries a value that could only arrive through body or
			// query binding, such as Descending, 3 and True.
			Assert.Equal(new[] { "tasks Descending", "categories", "logs " + Id, "get settings " + Id, "set settings 3", "start " + Id, "stop True", "program" }, _service.Calls);
		}

		[Fact]
		public async Task UnsupportedVersionIsAnswered400AndEveryAnswerReports10()
		{
			// "2.0" parses but is not the default version, so it is refused. The
			// supported-versions header is expected on the refusal too.
			var bad = await _client.GetAsync("api/jalvelia/programSettings?api-version=2.0");
			var good = await _client.GetAsync("api/jalvelia/programSettings?api-version=1.0");
			Assert.Equal(HttpStatusCode.BadRequest, bad.StatusCode);
			Assert.Equal(HttpStatusCode.OK, good.StatusCode);
			Assert.Equal("1.0", bad.Headers.GetValues("api-supported-versions").Single());
			Assert.Equal("1.0", good.Headers.GetValues("api-supported-versions").Single());
		}

		[Fact]
		public async Task CrossOriginPreflightIsAnswered()
		{
			// Without both Origin and Access-Control-Request-Method, the request is not treated as
			// a preflight and goes on to the routes.
			var request = new HttpRequestMessage(HttpMethod.Options, "api/jalvelia/tasks");
			request.Headers.Add("Origin", "http://client.test");
			request.Headers.Add("Access-Control-Request-Method", "POST");
			var response = await _client.SendAsync(request);
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.Equal("http://client.test", response.Headers.GetValues("Access-Control-Allow-Origin").Single());
			Assert.Equal("POST", response.Headers.GetValues("Access-Control-Allow-Methods").Single());
		}

		[Fact]
		public async Task SseClientReceivesEventSentAfterItConnected()
		{
			using (var reader = new StreamReader(await _client.GetStreamAsync("api/jalvelia/sse")))
			{
				// Each read gives up after 10 seconds and returns "timed out", so a missing event
				// fails the test instead of hanging it.
				Func<Task<string>> line = async () => { var read = reader.ReadLineAsync(); return await Task.WhenAny(read, Task.Delay(10000)) == read ? read.Result : "timed out"; };
				// The greeting arrives before anything is sent, so this client is registered
				// before SendEventToAll runs.
				Assert.StartsWith("connected: ", await line());
				TaskSseMessageHandler.SendEventToAll("hello");
				Assert.Equal("event: message", await line());
				Assert.Equal("data: hello", await line());
				// A burst overlaps the writes to one client: none of its events may be lost.
				for (int i = 0; i < 20; i++)
					TaskSseMessageHandler.SendEventToAll("burst");
				int received = 0;
				// The loop stops after 20 bursts or the first timeout. Other lines, such as
				// "event: message" and blank lines, count as zero.
				for (string read; received < 20 && (read = await line()) != "timed out";)
					received += read == "data: burst" ? 1 : 0;
				Assert.Equal(20, received);
			}
		}

		[Fact]
		public async Task SwaggerDocsShowCamelCaseNamesWithXmlSummaries()
		{
			// "v1" must equal the version given to SingleApiVersion, or the docs route answers
			// 404.
			var doc = JsonDocument.Parse(await Send("swagger/docs/v1")).RootElement;
			var taskId = doc.GetProperty("definitions").GetProperty("TaskSettingsDto").GetProperty("properties").GetProperty("taskId");
			// This text comes from the XML documentation summary of the DTO property, so the XML
			// file must be built and included.
			Assert.Equal("Id задачи", taskId.GetProperty("description").GetString());
		}

		/// <summary>
		/// Each member records one call string and returns fixed data.
		/// </summary>
		private class FakeService : IJalveLiaApiService
		{
			public readonly List<string> Calls = new List<string>();

			private Task<T> Call<T>(string call, T result)
			{
				Calls.Add(call);
				return Task.FromResult(result);
			}

			public Task<GetTasksResponse> GetTasksAsync(GetTasksRequest request) => Call("tasks " + request.PageFilter.Sortings[0].SortingOrder,
				new GetTasksResponse(1, new[] { new TaskDto(Id, "task", TaskStatus.Running, true, 1, 1, 1, 1, false) }));
			public Task<GetTaskCategoriesResponse> GetTaskCategoriesAsync() => Call("categories",
				new GetTaskCategoriesResponse(new[] { new TaskCategoryDto(Id, "category", 1, TaskCategoryKind.Task, null) }));
			public Task<GetLogsResponse> GetLogsAsync(GetLogsRequest request) => Call("logs " + request.TaskIds[0],
				new GetLogsResponse(new[] { new LogDto(1, Id, DateTimeOffset.Now, InternalErrorStruct.ErrorType.Warning, "log") }));
			public Task<GetTaskSettingsResponse> GetTaskSettingsAsync(GetTaskSettingsRequest request) => Call("get settings " + request.TaskId,
				new GetTaskSettingsResponse(new TaskSettingsDto(request.TaskId, 1, 2, null, null, null, null)));
			/// <summary>
			/// Call with 0 gives a Task&lt;int&gt;, which serves as the plain Task the interface
			/// asks for.
			/// </summary>
			public Task SetTaskSettingsAsync(SetTaskSettingsRequest request) => Call("set settings " + request.TaskSettings.MaxThreadQuantity, 0);
			public Task StartTaskAsync(StartTaskRequest request) => Call("start " + request.Ids[0], 0);
			public Task StopTaskAsync(StopTaskRequest request) => Call("stop " + request.ForceStop, 0);
			public Task<GetProgramSettingsResponse> GetProgramSettingsAsync() => Call("program", new GetProgramSettingsResponse(7));
		}
	}
}
