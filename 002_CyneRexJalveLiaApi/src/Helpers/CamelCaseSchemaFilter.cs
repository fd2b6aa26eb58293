/*
 * Swagger schema filter that lowercases the first character of each property name in a schema, so
 * "TaskId" becomes "taskId"; schemas without properties are left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Swashbuckle.Swagger;

namespace CyneRex.JalveLia.Api.Helpers
{
	public class CamelCaseSchemaFilter : ISchemaFilter
	{
		public void Apply(Schema schema, SchemaRegistry schemaRegistry, Type type)
		{
			if (schema.properties != null)
			{
				var newProperties = new Dictionary<string, Schema>();
				foreach (var property in schema.properties)
				{
					var newKey = char.ToLowerInvariant(property.Key[0]) + property.Key.Substring(1);
					newProperties[newKey] = property.Value;
				}
				schema.properties = newProperties;
			}
		}
	}
}
