using System;
using System.Text.Json.Serialization;
using CyneRex.TaskCore.Common.Enums;

namespace CyneRex.JalveLia.Api.Dto
{
	/// <summary>
	/// Описывает задачу
	/// </summary>
	public sealed class TaskDto
	{
		/// <summary>
		/// Id записи
		/// </summary>
		[JsonPropertyName("id")]
		public Guid Id { get; }

        /// <summary>
        /// Наименование записи
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; }

        /// <summary>
        /// Статус задачи
        /// </summary>
        [JsonPropertyName("status")]
        public TaskStatus Status { get; }

        /// <summary>
        /// Можно ли запускать задачу
        /// </summary>
        [JsonPropertyName("canStart")]
        public bool CanStart { get; }

        /// <summary>
        /// Требуемое количество успешных задач
        /// </summary>
        [JsonPropertyName("succesQuantity")]
        public int SuccesQuantity { get; }

        /// <summary>
        /// Требуемое количество попыток запуска задач
        /// </summary>
        [JsonPropertyName("triesQuantity")]
        public int TriesQuantity { get; }

        /// <summary>
        /// Количество потоков, настроенных для запуска задач
        /// </summary>
        [JsonPropertyName("threadsQuantity")]
        public int ThreadsQuantity { get; }

        /// <summary>
        /// Максимальное количество потоков ZenviRex
        /// </summary>
        [JsonPropertyName("maxThreadsQuantity")]
        public int MaxThreadsQuantity { get; }

        /// <summary>
        /// Наличие записей для задач
        /// </summary>
        [JsonPropertyName("hasLogs")]
        public bool HasLogs { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="TaskDto"/>.
		/// </summary>
		/// <param name="id">Идентификатор задачи.</param>
		/// <param name="name">Название задачи.</param>
		/// <param name="status">Статус задачи.</param>
		/// <param name="canStart">Может ли задача быть запущена.</param>
		/// <param name="succesQuantity">Количество успешных запусков.</param>
		/// <param name="triesQuantity">Количество попыток.</param>
		/// <param name="threadsQuantity">Количество потоков.</param>
		/// <param name="maxThreadsQuantity">Максимальное количество потоков.</param>
		/// <param name="hasLogs">Есть ли логи.</param>
		public TaskDto(
			Guid id,
			string name,
			TaskStatus status,
			bool canStart,
			int succesQuantity,
			int triesQuantity,
			int threadsQuantity,
			int maxThreadsQuantity,
			bool hasLogs)
		{
			// Id is the Guid that start, stop and settings requests use to refer to the task.
			Id = id;
			Name = name;
			// TaskStatus is imported from CyneRex.TaskCore.Common.Enums, not
			// System.Threading.Tasks.
			Status = status;
			CanStart = canStart;
			// The JSON key keeps the same spelling as the property, "succesQuantity", so clients
			// must use that exact name.
			SuccesQuantity = succesQuantity;
			TriesQuantity = triesQuantity;
			// ThreadsQuantity is the configured value and MaxThreadsQuantity is the upper limit.
			ThreadsQuantity = threadsQuantity;
			MaxThreadsQuantity = maxThreadsQuantity;
			// HasLogs is a single flag, so a client can tell whether to ask for logs without
			// fetching them.
			HasLogs = hasLogs;
		}
	}
}
