using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using CyneRex.JalveLia.Api;
using CyneRex.JalveLia.Api.Dto;
using CyneRex.JalveLia.Api.Enums;
using CyneRex.JalveLia.Api.Interfaces;
using CyneRex.JalveLia.Api.Notification;
using CyneRex.JalveLia.Api.Request;
using CyneRex.JalveLia.Api.Response;
using CyneRex.LogLibrary;
using CyneRex.TaskCore.Common.Enums;
using TaskStatus = CyneRex.TaskCore.Common.Enums.TaskStatus;

namespace JalveLiaHost
{
	/// <summary>
	/// The host's task state, kept in memory: a few tasks in a small tree of categories, their logs, each task's
	/// settings and the program settings. Every change is pushed to the event stream.
	/// </summary>
	internal sealed class InMemoryJalveLiaService : IJalveLiaApiService
	{
		/// <summary>
		/// Enums in notifications are written as their names, so "Changed" rather than 1.
		/// </summary>
		private static readonly JsonSerializerOptions NotificationOptions = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };

		/// <summary>
		/// All list and dictionary access goes under this lock. Notify is called inside it too, so
		/// events leave in change order.
		/// </summary>
		private readonly object _lock = new object();
		private readonly List<TaskDto> _tasks = new List<TaskDto>();
		private readonly List<LogDto> _logs = new List<LogDto>();
		private readonly Dictionary<Guid, TaskSettingsDto> _settings = new Dictionary<Guid, TaskSettingsDto>();
		private readonly TaskCategoryDto[] _categories;
		/// <summary>
		/// Log ids start at 1 and grow by one per log, always under the lock.
		/// </summary>
		private long _nextLogId = 1;

		public InMemoryJalveLiaService()
		{
			foreach (var name in new[] { "Import orders", "Export reports", "Clean archive" })
			{
				var task = new TaskDto(Guid.NewGuid(), name, TaskStatus.Stopped, true, 0, 0, 0, 4, false);
				_tasks.Add(task);
				_settings[task.Id] = new TaskSettingsDto(task.Id, 3, 4, null, null, null, null);
			}
			var subtasks = new TaskCategoryDto(Guid.NewGuid(), "Maintenance", 1, TaskCategoryKind.Subtask, null);
			// Count is taken after the loop, so "All tasks" reports 3.
			_categories = new[] { new TaskCategoryDto(Guid.NewGuid(), "All tasks", _tasks.Count, TaskCategoryKind.Task, new[] { subtasks }) };
		}

		public Task<GetTasksResponse> GetTasksAsync(GetTasksRequest request)
		{
			var filter = request?.PageFilter;
			lock (_lock)
			{
				// A null or empty Search matches every task. Otherwise the match is a substring
				// match that ignores case.
				var matches = _tasks.Where(t => string.IsNullOrEmpty(filter?.Search) || t.Name.IndexOf(filter.Search, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
				// For example, SkipCount 2 and MaxResultCount 10 over 3 matches give 1 task. A
				// null filter returns all tasks.
				var page = matches.Skip(filter?.SkipCount ?? 0).Take(filter?.MaxResultCount ?? int.MaxValue).ToArray();
				// The total is the match count before paging.
				return Task.FromResult(new GetTasksResponse(matches.Count, page));
			}
		}

		/// <summary>
		/// No lock is needed because _categories is set only in the constructor.
		/// </summary>
		public Task<GetTaskCategoriesResponse> GetTaskCategoriesAsync() => Task.FromResult(new GetTaskCategoriesResponse(_categories));

		public Task<GetLogsResponse> GetLogsAsync(GetLogsRequest request)
		{
			// A null request or null TaskIds gives an empty log list.
			var ids = request?.TaskIds ?? new Guid[0];
			lock (_lock)
			{
				return Task.FromResult(new GetLogsResponse(_logs.Where(l => ids.Contains(l.TaskId)).ToArray()));
			}
		}

		public Task<GetTaskSettingsResponse> GetTaskSettingsAsync(GetTaskSettingsRequest request)
		{
			lock (_lock)
			{
				// An unknown id leaves settings null, and the response carries that null.
				_settings.TryGetValue(request.TaskId, out var settings);
				return Task.FromResult(new GetTaskSettingsResponse(settings));
			}
		}

		public Task SetTaskSettingsAsync(SetTaskSettingsRequest request)
		{
			var settings = request.TaskSettings;
			lock (_lock)
			{
				// Stored even when no task has this id.
				_settings[settings.TaskId] = settings;
				var i = _tasks.FindIndex(t => t.Id == settings.TaskId);
				// For an unknown task the settings are kept, but no notification is sent.
				if (i < 0) return Task.CompletedTask;
				var t0 = _tasks[i];
				// TaskDto is rebuilt rather than edited. Only MaxThreadsQuantity changes.
				_tasks[i] = new TaskDto(t0.Id, t0.Name, t0.Status, t0.CanStart, t0.SuccesQuantity, t0.TriesQuantity, t0.ThreadsQuantity, settings.MaxThreadQuantity, t0.HasLogs);
				Notify(new[] { _tasks[i] }, new LogDto[0]);
			}
			return Task.CompletedTask;
		}

		public Task StartTaskAsync(StartTaskRequest request) => SetStatus(request.Ids, TaskStatus.Running, "Task started");

		/// <summary>
		/// ForceStop changes only the log text. The status is Stopped either way.
		/// </summary>
		public Task StopTaskAsync(StopTaskRequest request) => SetStatus(request.Ids, TaskStatus.Stopped, request.ForceStop ? "Task force-stopped" : "Task stopped");

		public Task<GetProgramSettingsResponse> GetProgramSettingsAsync() => Task.FromResult(new GetProgramSettingsResponse(1000));

		private Task SetStatus(Guid[] ids, TaskStatus status, string message)
		{
			lock (_lock)
			{
				var changed = new List<TaskDto>();
				var logs = new List<LogDto>();
				for (var i = 0; i < _tasks.Count; i++)
				{
					var t = _tasks[i];
					// Null ids match no task.
					if (ids == null || !ids.Contains(t.Id)) continue;
					// CanStart is false only while Running. HasLogs becomes true because a log is
					// added just below.
					_tasks[i] = new TaskDto(t.Id, t.Name, status, status != TaskStatus.Running, t.SuccesQuantity, t.TriesQuantity, t.ThreadsQuantity, t.MaxThreadsQuantity, true);
					changed.Add(_tasks[i]);
					logs.Add(AddLog(t.Id, message));
				}
				// Sent even when nothing matched, with empty arrays.
				Notify(changed.ToArray(), logs.ToArray());
			}
			return Task.CompletedTask;
		}

		private LogDto AddLog(Guid taskId, string message)
		{
			// DateTimeOffset.Now is local time with its offset.
			var log = new LogDto(_nextLogId++, taskId, DateTimeOffset.Now, InternalErrorStruct.ErrorType.Info, message);
			_logs.Add(log);
			return log;
		}

		private static void Notify(TaskDto[] tasks, LogDto[] logs)
		{
			var notification = new JalveLiaNotification(
				tasks.Select(t => new TaskNotification(NotificationKind.Changed, t)).ToArray(),
				logs.Select(l => new LogNotification(NotificationKind.Added, l)).ToArray());
			TaskSseMessageHandler.SendEventToAll(JsonSerializer.Serialize(notification, NotificationOptions));
		}
	}
}
