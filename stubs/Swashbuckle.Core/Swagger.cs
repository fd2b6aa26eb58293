// Stand-in for Swashbuckle.Core (namespace Swashbuckle.Swagger), written for this project: the schema model
// that schema filters see and the registry that builds it.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Swashbuckle.Swagger
{
	public interface ISchemaFilter
	{
		void Apply(Schema schema, SchemaRegistry schemaRegistry, Type type);
	}

	public class Schema
	{
		[JsonProperty("$ref")] public string @ref;
		public string type;
		public string format;
		public string description;
		public IList<object> @enum;
		public Schema items;
		public IDictionary<string, Schema> properties;
	}

	public class SchemaRegistry
	{
		public IDictionary<string, Schema> Definitions { get; } = new SortedDictionary<string, Schema>();
	}
}
