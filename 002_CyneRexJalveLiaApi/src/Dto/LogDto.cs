using System;
using System.Text.Json.Serialization;
using CyneRex.LogLibrary;

namespace CyneRex.JalveLia.Api.Dto
{
	/// <summary>
	/// Описывает лог
	/// </summary>
	public sealed class LogDto
    {
        /// <summary>
        /// Id записи
        /// </summary>
        [JsonPropertyName("id")]
        public long Id { get; }

		/// <summary>
		/// Id задачи
		/// </summary>
		[JsonPropertyName("taskId")]
		public Guid TaskId { get; }

        /// <summary>
        /// Время создания записy
        /// </summary>
        [JsonPropertyName("time")]
        public DateTimeOffset Time { get; }

        /// <summary>
        /// Тип записи
        /// </summary>
        [JsonPropertyName("messageType")]
        public InternalErrorStruct.ErrorType MessageType { get; }

        /// <summary>
        /// Текст сообщения
        /// </summary>
        [JsonPropertyName("message")]
        public string Message { get; }

		/// <summary>
		/// Конструктор для создания экземпляра <see cref="LogDto"/>.
		/// </summary>
		/// <param name="id">Идентификатор записи.</param>
		/// <param name="taskId">Идентификатор задачи.</param>
		/// <param name="time">Время создания записи.</param>
		/// <param name="messageType">Тип записи.</param>
		/// <param name="message">Текст сообщения.</param>
		public LogDto(
			long id,
			Guid taskId,
			DateTimeOffset time,
			InternalErrorStruct.ErrorType messageType,
			string message)
		{
			// The id is a long, which holds larger values than an int.
			Id = id;
			TaskId = taskId;
			// A DateTimeOffset keeps the offset, so the time is written with its timezone.
			Time = time;
			// The type is written as an enum name because of the string enum converter.
			MessageType = messageType;
			Message = message;
		}
	}
}
