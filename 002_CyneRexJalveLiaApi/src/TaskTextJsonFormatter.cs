/*
 * Replaces Web API's formatters with System.Text.Json for application/json and accepts every type
 * for both reading and writing. The default options match property names in any case, write
 * camelCase names and indented output, omit null properties and write enums as their names.
 * Options passed by the caller replace all of these defaults.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace CyneRex.JalveLia.Api
{
    public class TaskTextJsonFormatter : MediaTypeFormatter
    {
        private readonly JsonSerializerOptions _options;

        public TaskTextJsonFormatter(JsonSerializerOptions options = null)
        {
            SupportedMediaTypes.Add(new MediaTypeHeaderValue("application/json"));
            _options = options ?? new JsonSerializerOptions()
            {
                PropertyNameCaseInsensitive = true,
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                WriteIndented = true,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                Converters = { new JsonStringEnumConverter() }
            };
        }

        public override bool CanReadType(Type type) => true;
        public override bool CanWriteType(Type type) => true;

        /// <summary>
        /// An empty or malformed body makes DeserializeAsync throw JsonException.
        /// </summary>
        public override async Task<object> ReadFromStreamAsync(Type type, Stream readStream, HttpContent content, IFormatterLogger formatterLogger)
        {
                return await JsonSerializer.DeserializeAsync(readStream, type, _options);
        }

        public override async Task WriteToStreamAsync(Type type, object value, Stream writeStream, HttpContent content, System.Net.TransportContext transportContext)
        {
            await JsonSerializer.SerializeAsync(writeStream, value, type, _options);
        }
    }

}
