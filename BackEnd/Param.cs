using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

/// <summary>
/// List Type을 객체화 시켜서 다른 인자의 파라미터로 넘겨줄 수 있게 하기 위해 만들어진 클래스입니다.
/// </summary>
namespace BackEnd
{
	public class Param
	{
		private SortedList values;

		public Param()
		{
			// Ordinal comparison keeps keys sorted by code point, independent of the current
			// culture.
			values = new SortedList(System.StringComparer.Ordinal);
		}

		/// <summary>
		/// Param에 Key값만을 추가하여 객체를 초기화 합니다.
		/// </summary>
		public void Add(string key)
		{
			// SortedList.Add throws on a duplicate key, so each key can be added once per Param
			// until Clear.
			values.Add(key, "");
		}

		/// <summary>
		/// Param에 Key값과 int형으로 받은 Value 값을 추가하여 객체를 초기화 합니다.
		/// </summary>
		public void Add(string key, int keyValue)
		{
			values.Add(key, keyValue);
		}

		/// <summary>
		/// Param에 Key값과 String형으로 받은 Value 값을 추가하여 객체를 초기화 합니다.
		/// </summary>
		public void Add(string key, string keyValue)
		{
			values.Add(key, keyValue);
		}

		/// <summary>
		/// Param에 Key값과 double형으로 받은 Value 값을 추가하여 객체를 초기화 합니다.
		/// </summary>
		public void Add(string key, double keyValue)
		{
			values.Add(key, keyValue);
		}

		/// <summary>
		/// Param에 Key값과 Param객체로 받은 Value 값을 추가하여 객체를 초기화 합니다.
		/// </summary>
		public void Add(string key, Param keyValue)
		{
			// Stores the nested Param's list itself, so later changes to that Param also appear
			// here.
			values.Add(key, keyValue.values);
		}

		/// <summary>
		/// Param에 Key값과 Array로 받은 Value 값을 추가하여 객체를 초기화 합니다.
		/// </summary>
		public void Add(string key, Array keyValue)
		{
			values.Add(key, keyValue);
		}

		/// <summary>
		/// Param에 Key값과 IEnumerable 로 받은 value 값을 추가하여 객체를 초기화 합니다.
		/// </summary>
		public void Add<T, V> (string key, IEnumerable<KeyValuePair<T, V>> keyValue)
		{
			// This inner list uses the default comparer, so its keys must be mutually comparable
			// and unique.
			SortedList sortList = new SortedList();

			foreach (var iter in keyValue)
			{
				sortList.Add(iter.Key, iter.Value);
			}

			values.Add(key, sortList);
		}
		/// <summary>
		/// Param 클래스의 객체가 가진 Value를 모두 초기 상태로 제거합니다.
		/// </summary>
		public void Clear()
		{
			values.Clear();
		}

		/// <summary>
		/// Param 클래스의 필드 Value 를 json으로 리턴합니다.
		/// </summary>
		public string GetJson()
		{
			return JsonMapper.ToJson(values);
		}

		/// <summary>
		/// Param sortedList를 Json형식으로 리턴합니다.
		/// </summary>
		public string GetJson(SortedList paramValue)
		{
			// The local string hides the field; this overload serializes only the list passed in.
			string values = "{\n";

			foreach (DictionaryEntry iter in paramValue)
			{
				values = values + "\"" + EscapeJson(iter.Key.ToString()) + "\":";

				if (iter.Value is string)
				{
					values = values + "\"" + EscapeJson(iter.Value.ToString()) + "\",\n";
				}
				else if (iter.Value is Array)
				{
					values += "[";
					for (int i = 0; i < ((Array)iter.Value).Length; i++)
					{
						// Array items are always quoted as strings, so numbers in an array become
						// text.
						values += "\"" + EscapeJson(Convert.ToString(((Array)iter.Value).GetValue(i))) + "\",";
					}
					// Drops the trailing comma; an empty array loses its "[" instead, giving
					// malformed output.
					values = values.Remove(values.Length - 1);
					values += "],\n";
				}
				else if (iter.Value is SortedList)
				{
					values = values + GetJson((SortedList)iter.Value) + ",\n";
				}
				else
				{
					values = values + Convert.ToString(iter.Value, CultureInfo.InvariantCulture) + ",\n";
				}
			}

			// Removes the final ",\n"; an empty list trims the opening brace text, giving "\n}".
			values = values.Remove(values.Length - 2);
			values += "\n}";
			return values;
		}

		private static string EscapeJson(string s)
		{
			string result = "";
			foreach (char c in s)
			{
				if (c == '\\' || c == '"')
				{
					result += "\\" + c;
				}
				else if (c < ' ')
				{
					result += "\\u" + ((int)c).ToString("x4", CultureInfo.InvariantCulture);
				}
				else
				{
					result += c;
				}
			}
			return result;
		}

		/// <summary>
		/// Param 클래스의 필드 Value 를 SortedList 리턴합니다.
		/// </summary>
		/// <returns></returns>
		public SortedList GetValue()
		{
			return this.values;
		}
    }
}
