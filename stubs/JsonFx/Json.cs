// Stand-in for the JsonFx JSON library (JsonFx.Json): reads and writes through System.Text.Json, public fields included.
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				return default(T);
			return JsonSerializer.Deserialize<T>(value, JsonOptions.Options);
		}
	}

	public static class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), JsonOptions.Options);
		}
	}

	internal static class JsonOptions
	{
		// Like JsonFx: public fields and the properties that can be both read and written; enums written as numbers, read from numbers or names.
		public static readonly JsonSerializerOptions Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			AllowTrailingCommas = true,
			ReadCommentHandling = JsonCommentHandling.Skip,
			NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
			Converters = { new EnumConverterFactory() },
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SkipReadOnlyProperties } },
		};

		private static void SkipReadOnlyProperties(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object)
				return;
			for (int i = info.Properties.Count - 1; i >= 0; i--)
			{
				JsonPropertyInfo property = info.Properties[i];
				if (property.AttributeProvider is System.Reflection.PropertyInfo member && (member.GetSetMethod() == null || member.GetGetMethod() == null))
					info.Properties.RemoveAt(i);
			}
		}
	}

	internal class EnumConverterFactory : JsonConverterFactory
	{
		public override bool CanConvert(Type typeToConvert)
		{
			return typeToConvert.IsEnum;
		}

		public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
		{
			return (JsonConverter)Activator.CreateInstance(typeof(EnumConverter<>).MakeGenericType(typeToConvert));
		}
	}

	internal class EnumConverter<T> : JsonConverter<T> where T : struct, Enum
	{
		public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			if (reader.TokenType == JsonTokenType.String)
				return Enum.Parse<T>(reader.GetString(), true);
			return (T)Enum.ToObject(typeof(T), reader.GetInt64());
		}

		public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
		{
			writer.WriteNumberValue(Convert.ToInt64(value));
		}
	}
}
