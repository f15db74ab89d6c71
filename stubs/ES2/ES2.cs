// Stand-in for ES2 (Easy Save 2 plug-in): a keyed store kept in the file ES2.json of the data folder
// (Application.persistentDataPath), written on every save. Plain values are kept as invariant text,
// structs such as Vector2 by their public fields. Save and Load take only types that have an ES2Type in
// ES2TypeManager.types; a load of a key never saved throws.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// Each call runs under one lock on a JSON object cached from the file, which is read again only
/// when the data path changes. Every value is stored as a string, or as an object of its public
/// fields. Load reads a value back by the requested type, and a struct field missing from the file
/// keeps its default.
/// </summary>
public static class ES2
{
	private static readonly object s_lock = new object();
	private static string s_path;
	private static JsonData s_values;

	public static bool initialised;

	public static void Save<T>(T data, string identifier)
	{
		ES2TypeManager.GetES2Type(typeof(T));
		lock (s_lock)
		{
			JsonData values = Values();
			values[identifier] = ToJson(data);
			File.WriteAllText(s_path, values.ToJson(), Encoding.UTF8);
		}
	}

	public static T Load<T>(string identifier)
	{
		ES2TypeManager.GetES2Type(typeof(T));
		lock (s_lock)
		{
			JsonData values = Values();
			if (!values.ContainsKey(identifier))
			{
				throw new KeyNotFoundException("Easy Save: nothing is saved under the key '" + identifier + "'.");
			}
			return (T)FromJson(values[identifier], typeof(T));
		}
	}

	public static bool Exists(string identifier)
	{
		lock (s_lock)
		{
			return Values().ContainsKey(identifier);
		}
	}

	private static JsonData Values()
	{
		string path = Path.Combine(Application.persistentDataPath, "ES2.json");
		if (s_values == null || s_path != path)
		{
			s_path = path;
			s_values = File.Exists(path) ? JsonMapper.ToObject(File.ReadAllText(path, Encoding.UTF8)) : null;
			if (s_values == null || !s_values.IsObject)
			{
				s_values = new JsonData();
				s_values.SetJsonType(JsonType.Object);
			}
		}
		return s_values;
	}

	private static JsonData ToJson(object value)
	{
		if (value == null)
		{
			return null;
		}
		Type type = value.GetType();
		if (value is string)
		{
			return new JsonData((string)value);
		}
		if (value is DateTime)
		{
			return new JsonData(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
		}
		if (type.IsEnum)
		{
			return new JsonData(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
		}
		if (type.IsPrimitive || value is decimal)
		{
			// "R" keeps every digit of a float or double.
			string format = (value is float || value is double) ? "R" : null;
			return new JsonData(value is bool || value is char ? value.ToString() : ((IFormattable)value).ToString(format, CultureInfo.InvariantCulture));
		}
		JsonData fields = new JsonData();
		fields.SetJsonType(JsonType.Object);
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			fields[field.Name] = ToJson(field.GetValue(value));
		}
		return fields;
	}

	private static object FromJson(JsonData json, Type type)
	{
		if (json == null)
		{
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
		if (json.IsObject)
		{
			object value = Activator.CreateInstance(type);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (json.ContainsKey(field.Name))
				{
					field.SetValue(value, FromJson(json[field.Name], field.FieldType));
				}
			}
			return value;
		}
		string text = (string)json;
		if (type == typeof(string) || type == typeof(object))
		{
			return text;
		}
		if (type == typeof(DateTime))
		{
			return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}
		if (type.IsEnum)
		{
			return Enum.ToObject(type, long.Parse(text, CultureInfo.InvariantCulture));
		}
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}
}
