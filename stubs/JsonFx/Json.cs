// Stand-in for the JsonFx JSON library (JsonFx.Json): reader, writer, settings with type converters and the JsonName/JsonIgnore attributes the client uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace JsonFx.Json
{
	/// <summary>The JSON key of a field or property.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public class JsonNameAttribute : Attribute
	{
		public string Name;
		public JsonNameAttribute(string name) { Name = name; }
	}

	/// <summary>The field or property is neither written nor read.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public class JsonIgnoreAttribute : Attribute
	{
	}

	/// <summary>Custom form of a type: written as the dictionary WriteJson gives, read from the JSON object.</summary>
	public abstract class JsonConverter
	{
		public abstract bool CanConvert(Type t);
		public abstract Dictionary<string, object> WriteJson(Type type, object value);
		public abstract object ReadJson(Type type, Dictionary<string, object> value);

		/// <summary>A read value as float; null gives 0.</summary>
		protected static float CastFloat(object o)
		{
			return o == null ? 0f : Convert.ToSingle(o, CultureInfo.InvariantCulture);
		}

		internal static JsonConverter Find(List<JsonConverter> converters, Type t)
		{
			foreach (JsonConverter c in converters)
				if (c.CanConvert(t))
					return c;
			return null;
		}
	}

	public class JsonReaderSettings
	{
		internal List<JsonConverter> converters = new List<JsonConverter>();
		public void AddTypeConverter(JsonConverter converter) { converters.Add(converter); }
	}

	public class JsonWriterSettings
	{
		internal List<JsonConverter> converters = new List<JsonConverter>();
		/// <summary>Output is always compact; the client only ever sets false.</summary>
		public bool PrettyPrint;
		public void AddTypeConverter(JsonConverter converter) { converters.Add(converter); }
	}

	static class JsonMembers
	{
		/// <summary>Public instance fields and public properties with a setter (and a getter when writing), by JSON name.</summary>
		internal static List<KeyValuePair<string, MemberInfo>> Of(Type t, bool forWrite)
		{
			List<KeyValuePair<string, MemberInfo>> list = new List<KeyValuePair<string, MemberInfo>>();
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (!f.IsInitOnly)
					Add(list, f);
			foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				if (p.GetSetMethod() != null && (!forWrite || p.GetGetMethod() != null) && p.GetIndexParameters().Length == 0)
					Add(list, p);
			return list;
		}

		static void Add(List<KeyValuePair<string, MemberInfo>> list, MemberInfo m)
		{
			if (m.IsDefined(typeof(JsonIgnoreAttribute), true))
				return;
			JsonNameAttribute a = (JsonNameAttribute)Attribute.GetCustomAttribute(m, typeof(JsonNameAttribute), true);
			list.Add(new KeyValuePair<string, MemberInfo>(a != null && !string.IsNullOrEmpty(a.Name) ? a.Name : m.Name, m));
		}
	}

	public class JsonReader
	{
		readonly string text;
		readonly JsonReaderSettings settings;
		int pos;

		public JsonReader(string input) : this(input, null) { }

		public JsonReader(string input, JsonReaderSettings settings)
		{
			text = input ?? string.Empty;
			this.settings = settings ?? new JsonReaderSettings();
		}

		public static T Deserialize<T>(string value)
		{
			return new JsonReader(value).Deserialize<T>();
		}

		/// <summary>Reads the next JSON value as T; empty input gives default(T).</summary>
		public T Deserialize<T>()
		{
			SkipWhite();
			if (pos >= text.Length)
				return default(T);
			object value = ConvertTo(Parse(), typeof(T));
			return value == null ? default(T) : (T)value;
		}

		// ---- typing: generic value (Dictionary<string,object>, object[], int/long/double, string, bool, null) to a type

		object ConvertTo(object value, Type type)
		{
			if (value == null)
				return null;
			type = Nullable.GetUnderlyingType(type) ?? type;
			Dictionary<string, object> obj = value as Dictionary<string, object>;
			JsonConverter converter = JsonConverter.Find(settings.converters, type);
			if (converter != null && obj != null)
				return converter.ReadJson(type, obj);
			if (type.IsInstanceOfType(value))
				return value;
			if (type.IsEnum)
				return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, value);
			if (value is IConvertible)
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			object[] items = value as object[];
			if (type.IsArray && items != null)
			{
				Array array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++)
					array.SetValue(ConvertTo(items[i], type.GetElementType()), i);
				return array;
			}
			Type[] args = type.IsGenericType ? type.GetGenericArguments() : null;
			if (items != null && args != null && args.Length == 1 && typeof(IList).IsAssignableFrom(type))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in items)
					list.Add(ConvertTo(item, args[0]));
				return list;
			}
			if (obj == null)
				throw new FormatException("JSON value " + value + " cannot be read as " + type);
			if (args != null && args.Length == 2 && args[0] == typeof(string) && typeof(IDictionary).IsAssignableFrom(type))
			{
				IDictionary dict = (IDictionary)Activator.CreateInstance(type);
				foreach (KeyValuePair<string, object> pair in obj)
					dict[pair.Key] = ConvertTo(pair.Value, args[1]);
				return dict;
			}
			object result = Activator.CreateInstance(type, true);
			foreach (KeyValuePair<string, MemberInfo> member in JsonMembers.Of(type, false))
			{
				object raw;
				if (!obj.TryGetValue(member.Key, out raw))
					continue;
				FieldInfo field = member.Value as FieldInfo;
				PropertyInfo property = member.Value as PropertyInfo;
				Type memberType = field != null ? field.FieldType : property.PropertyType;
				object v = ConvertTo(raw, memberType);
				if (v == null && memberType.IsValueType)
					continue;
				if (field != null)
					field.SetValue(result, v);
				else
					property.SetValue(result, v, null);
			}
			return result;
		}

		// ---- parsing: plain recursive descent

		object Parse()
		{
			SkipWhite();
			if (pos >= text.Length)
				throw Error("unexpected end");
			char c = text[pos];
			if (c == '{')
			{
				pos++;
				Dictionary<string, object> obj = new Dictionary<string, object>();
				if (Accept('}'))
					return obj;
				do
				{
					SkipWhite();
					string key = ParseString();
					Expect(':');
					obj[key] = Parse();
				} while (Accept(','));
				Expect('}');
				return obj;
			}
			if (c == '[')
			{
				pos++;
				List<object> list = new List<object>();
				if (Accept(']'))
					return list.ToArray();
				do
					list.Add(Parse());
				while (Accept(','));
				Expect(']');
				return list.ToArray();
			}
			if (c == '"')
				return ParseString();
			if (Word("true"))
				return true;
			if (Word("false"))
				return false;
			if (Word("null"))
				return null;
			int start = pos;
			while (pos < text.Length && "+-0123456789.eE".IndexOf(text[pos]) >= 0)
				pos++;
			string s = text.Substring(start, pos - start);
			int i;
			long l;
			double d;
			if (s.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0)
			{
				if (int.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i))
					return i;
				if (long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
					return l;
			}
			if (s.Length > 0 && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return d;
			pos = start;
			throw Error("unexpected character '" + c + "'");
		}

		string ParseString()
		{
			if (Next() != '"')
				throw Error("string expected");
			StringBuilder sb = new StringBuilder();
			for (char c = Next(); c != '"'; c = Next())
			{
				int escape = c == '\\' ? "bfnrtu".IndexOf(c = Next()) : -1;
				if (escape == 5)
				{
					sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					pos += 4;
				}
				else
					sb.Append(escape >= 0 ? "\b\f\n\r\t"[escape] : c);
			}
			return sb.ToString();
		}

		char Next()
		{
			if (pos >= text.Length)
				throw Error("unexpected end");
			return text[pos++];
		}

		void SkipWhite()
		{
			while (pos < text.Length && char.IsWhiteSpace(text[pos]))
				pos++;
		}

		bool Accept(char c)
		{
			SkipWhite();
			if (pos < text.Length && text[pos] == c)
			{
				pos++;
				return true;
			}
			return false;
		}

		void Expect(char c)
		{
			if (!Accept(c))
				throw Error("'" + c + "' expected");
		}

		bool Word(string word)
		{
			if (string.CompareOrdinal(text, pos, word, 0, word.Length) != 0)
				return false;
			pos += word.Length;
			return true;
		}

		FormatException Error(string what)
		{
			return new FormatException("JSON: " + what + " at " + pos);
		}
	}

	public class JsonWriter
	{
		readonly StringBuilder output;
		readonly JsonWriterSettings settings;

		public JsonWriter(StringBuilder output) : this(output, null) { }

		public JsonWriter(StringBuilder output, JsonWriterSettings settings)
		{
			this.output = output;
			this.settings = settings ?? new JsonWriterSettings();
		}

		public void Write(object value)
		{
			if (value == null)
			{
				output.Append("null");
				return;
			}
			Type type = value.GetType();
			JsonConverter converter = JsonConverter.Find(settings.converters, type);
			if (converter != null)
				value = converter.WriteJson(type, value);
			// A DateTime reaches the IConvertible branch below and is written in the invariant
			// culture's general format, unlike JsonFx, which writes ISO 8601.
			if (value is string || value is char || value is Enum)
				WriteString(value.ToString());
			else if (value is bool)
				output.Append((bool)value ? "true" : "false");
			else if (value is float || value is double)
			{
				double d = Convert.ToDouble(value);
				if (double.IsNaN(d) || double.IsInfinity(d))
					output.Append("null");
				else
					output.Append(((IFormattable)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value.GetType().IsPrimitive || value is decimal)
				output.Append(((IConvertible)value).ToString(CultureInfo.InvariantCulture));
			else if (value is IConvertible)
				WriteString(((IConvertible)value).ToString(CultureInfo.InvariantCulture));
			else if (value is IDictionary)
			{
				output.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					WriteName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), ref first);
					Write(entry.Value);
				}
				output.Append('}');
			}
			else if (value is IEnumerable)
			{
				output.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					if (!first)
						output.Append(',');
					first = false;
					Write(item);
				}
				output.Append(']');
			}
			else
			{
				output.Append('{');
				bool first = true;
				foreach (KeyValuePair<string, MemberInfo> member in JsonMembers.Of(value.GetType(), true))
				{
					WriteName(member.Key, ref first);
					FieldInfo field = member.Value as FieldInfo;
					Write(field != null ? field.GetValue(value) : ((PropertyInfo)member.Value).GetValue(value, null));
				}
				output.Append('}');
			}
		}

		void WriteName(string name, ref bool first)
		{
			if (!first)
				output.Append(',');
			first = false;
			WriteString(name);
			output.Append(':');
		}

		void WriteString(string s)
		{
			output.Append('"');
			foreach (char c in s)
			{
				if (c == '"' || c == '\\')
					output.Append('\\').Append(c);
				else if (c < ' ' || c == '\u2028' || c == '\u2029')
					output.Append("\\u").Append(((int)c).ToString("x4"));
				else
					output.Append(c);
			}
			output.Append('"');
		}
	}
}
