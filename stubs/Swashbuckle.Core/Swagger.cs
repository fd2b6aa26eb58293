// Stand-in for Swashbuckle.Core (namespace Swashbuckle.Swagger), written for this project: the schema model
// that schema filters see and the registry that builds schemas from CLR types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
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
		private static readonly Dictionary<Type, string[]> Primitives = new Dictionary<Type, string[]>
		{
			[typeof(string)] = new[] { "string", null }, [typeof(char)] = new[] { "string", null },
			[typeof(bool)] = new[] { "boolean", null }, [typeof(byte)] = new[] { "integer", "int32" },
			[typeof(short)] = new[] { "integer", "int32" }, [typeof(int)] = new[] { "integer", "int32" },
			[typeof(long)] = new[] { "integer", "int64" }, [typeof(float)] = new[] { "number", "float" },
			[typeof(double)] = new[] { "number", "double" }, [typeof(decimal)] = new[] { "number", "double" },
			[typeof(DateTime)] = new[] { "string", "date-time" }, [typeof(DateTimeOffset)] = new[] { "string", "date-time" },
			[typeof(Guid)] = new[] { "string", "uuid" }, [typeof(TimeSpan)] = new[] { "string", null },
			[typeof(object)] = new[] { "object", null },
		};

		private readonly IList<ISchemaFilter> _filters;
		private readonly bool _enumsAsStrings, _enumsCamelCase;
		private readonly XmlComments _xml;
		internal readonly SortedDictionary<string, Schema> Definitions = new SortedDictionary<string, Schema>();

		internal SchemaRegistry(IList<ISchemaFilter> filters, bool enumsAsStrings, bool enumsCamelCase, XmlComments xml)
		{
			_filters = filters;
			_enumsAsStrings = enumsAsStrings;
			_enumsCamelCase = enumsCamelCase;
			_xml = xml;
		}

		// Returns a fresh schema each call (a $ref for complex types, whose definition is registered once).
		internal Schema GetOrRegister(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			Schema schema;
			if (type.IsEnum)
				schema = _enumsAsStrings
					? new Schema { type = "string", @enum = Enum.GetNames(type).Select(n => (object)(_enumsCamelCase ? char.ToLowerInvariant(n[0]) + n.Substring(1) : n)).ToList() }
					: new Schema { type = "integer", format = "int32", @enum = Enum.GetValues(type).Cast<object>().Select(v => (object)Convert.ToInt64(v)).ToList() };
			else if (Primitives.TryGetValue(type, out var p))
				schema = new Schema { type = p[0], format = p[1] };
			else if (typeof(IEnumerable).IsAssignableFrom(type))
				schema = new Schema { type = "array", items = GetOrRegister(ElementType(type)) };
			else
				return new Schema { @ref = "#/definitions/" + Register(type) };
			Apply(schema, type);
			return schema;
		}

		internal static IEnumerable<PropertyInfo> Properties(Type type) =>
			type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0);

		private string Register(Type type)
		{
			var id = Id(type);
			if (Definitions.ContainsKey(id)) return id;
			var schema = new Schema { type = "object", description = _xml.Summary("T:" + XmlComments.Name(type)), properties = new Dictionary<string, Schema>() };
			Definitions[id] = schema; // registered before its properties, so self-referencing types end
			foreach (var prop in Properties(type))
			{
				var propSchema = GetOrRegister(prop.PropertyType);
				propSchema.description = _xml.Summary("P:" + XmlComments.Name(type) + "." + prop.Name);
				// The keys here are CLR property names. Swashbuckle takes names from the JSON
				// formatter's contract resolver, so camelCase and [JsonProperty] names appear
				// there.
				schema.properties[prop.Name] = propSchema;
			}
			Apply(schema, type);
			return id;
		}

		private void Apply(Schema schema, Type type)
		{
			foreach (var filter in _filters) filter.Apply(schema, this, type);
		}

		private static Type ElementType(Type type) =>
			type.IsArray ? type.GetElementType()
			: type.GetInterfaces().Concat(new[] { type }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0] ?? typeof(object);

		private static string Id(Type type) =>
			type.IsGenericType ? type.Name.Split('`')[0] + "[" + string.Join(",", type.GetGenericArguments().Select(Id)) + "]" : type.Name;
	}

	// The compiler's XML documentation file: <member name="T:..|P:..|M:.."> with <summary> and <param name="..">.
	internal sealed class XmlComments
	{
		private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

		internal XmlComments(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
			foreach (var member in XDocument.Load(path).Descendants("member"))
			{
				var name = (string)member.Attribute("name");
				var summary = member.Element("summary");
				if (summary != null) _texts[name] = Text(summary);
				foreach (var param in member.Elements("param")) _texts[name + "#" + (string)param.Attribute("name")] = Text(param);
			}
		}

		internal string Summary(string key) => _texts.TryGetValue(key, out var text) && text.Length > 0 ? text : null;

		internal static string Method(MethodInfo method)
		{
			var ps = method.GetParameters();
			return "M:" + Name(method.DeclaringType) + "." + method.Name + (ps.Length == 0 ? "" : "(" + string.Join(",", ps.Select(p => Name(p.ParameterType))) + ")");
		}

		internal static string Name(Type type)
		{
			if (type.IsArray) return Name(type.GetElementType()) + "[]";
			if (!type.IsGenericType || type.IsGenericTypeDefinition) return (type.FullName ?? type.Name).Replace('+', '.');
			var def = Name(type.GetGenericTypeDefinition());
			return def.Substring(0, def.LastIndexOf('`')) + "{" + string.Join(",", type.GetGenericArguments().Select(Name)) + "}";
		}

		// <see cref="T:Ns.Type"/> reads as "Type"; whitespace runs collapse to one space.
		private static string Text(XElement element) => Regex.Replace(string.Concat(element.Nodes().Select(n =>
			n is XElement e ? ((string)e.Attribute("cref"))?.Split('.', ':').Last() ?? e.Value : (n as XText)?.Value)), @"\s+", " ").Trim();
	}
}
