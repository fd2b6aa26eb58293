using System;
using System.Text.Json.Serialization;

namespace CyneRex.JalveLia.Api.Dto
{
    /// <summary>
    /// Описывает настройки задачи
    /// </summary>
    public sealed class TaskSettingsDto
    {
        /// <summary>
        /// Id задачи
        /// </summary>
        [JsonPropertyName("taskId")]
        public Guid TaskId { get; }

        /// <summary>
        /// Id профиля
        /// </summary>
        [JsonPropertyName("profileContainerId")]
        public Guid? ProfileContainerId { get; }

        /// <summary>
        /// Требуемое количество попыток запуска задач
        /// </summary>
        [JsonPropertyName("triesQuantity")]
        public int TriesQuantity { get; }

        /// <summary>
        /// Максимальное количество потоков ZenviRex
        /// </summary>
        [JsonPropertyName("maxThreadQuantity")]
        public int MaxThreadQuantity { get; }

        /// <summary>
        /// Таймаут исполнения задачи
        /// </summary>
        [JsonPropertyName("executeTimeout")]
        public int? ExecuteTimeout { get; }

        /// <summary>
        /// Количество итераций успешных запусков
        /// </summary>
        [JsonPropertyName("maxCountOfSuccessToStop")]
        public int? MaxCountOfSuccessToStop { get; }

        /// <summary>
        /// Количество итераций неудачных запусков
        /// </summary>
        [JsonPropertyName("maxCountOfFailToStop")]
        public int? MaxCountOfFailToStop { get; }

        /// <summary>
        /// Конструктор для создания экземпляра <see cref="TaskSettingsDto"/>.
        /// </summary>
        /// <param name="taskId">Идентификатор задачи.</param>
        /// <param name="triesQuantity">Количество попыток.</param>
        /// <param name="maxThreadQuantity">Максимальное количество потоков.</param>
        /// <param name="executeTimeout">Таймаут выполнения (в секундах).</param>
        /// <param name="maxCountOfSuccessToStop">Максимальное количество успешных попыток перед остановкой.</param>
        /// <param name="maxCountOfFailToStop">Максимальное количество неудачных попыток перед остановкой.</param>
        /// <param name="profileContainerId">Идентификатор контейнера профиля.</param>
        public TaskSettingsDto(
            Guid taskId,
            int triesQuantity,
            int maxThreadQuantity,
            int? executeTimeout,
            int? maxCountOfSuccessToStop,
            int? maxCountOfFailToStop,
            Guid? profileContainerId)
        {
            // ProfileContainerId is the last constructor parameter but the second property;
            // parameters bind by name, not by position.
            TaskId = taskId;
            TriesQuantity = triesQuantity;
            // The key "maxThreadQuantity" differs from TaskDto's "maxThreadsQuantity", so the two
            // keys are not interchangeable.
            MaxThreadQuantity = maxThreadQuantity;
            // The timeout is in seconds; null means no timeout is set.
            ExecuteTimeout = executeTimeout;
            // Null stop limits mean no limit was set for that case.
            MaxCountOfSuccessToStop = maxCountOfSuccessToStop;
            MaxCountOfFailToStop = maxCountOfFailToStop;
            // A null ProfileContainerId means no profile is assigned and is left out of the JSON.
            ProfileContainerId = profileContainerId;
        }
    }
}
