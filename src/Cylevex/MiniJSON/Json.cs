/*
 * Serialize walks the value recursively through Write into one StringBuilder, and WriteString
 * escapes every key and string. Deserialize builds a Parser that holds the text and a shared read
 * position. ReadValue looks at the next non-space character and hands off to ReadObject,
 * ReadArray, ReadString or ReadNumber, which call ReadValue again for nested values. Every syntax
 * error throws FormatException, which Deserialize turns into null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Cylevex.MiniJSON
{
	/// <summary>
	/// Small JSON reader and writer. Deserialize gives Dictionary&lt;string, object&gt; for objects,
	/// List&lt;object&gt; for arrays, long or double for numbers, string, bool and null; it returns null
	/// for text that is not JSON. Serialize writes dictionaries, lists, strings, numbers, bools and
	/// null, and anything else as its ToString(); characters outside ASCII are written as \uXXXX.
	/// </summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			Parser parser = new Parser(json);
			try
			{
				object value = parser.ReadValue();
				parser.SkipSpace();
				// Only whitespace may follow the value, so "1 2" gives null instead of 1.
				return parser.AtEnd ? value : null;
			}
			catch (FormatException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			StringBuilder builder = new StringBuilder();
			Write(builder, obj);
			return builder.ToString();
		}

		static void Write(StringBuilder builder, object value)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string || value is char)
			{
				WriteString(builder, value.ToString());
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is IDictionary)
			{
				IDictionary dictionary = (IDictionary)value;
				bool first = true;
				builder.Append('{');
				foreach (DictionaryEntry entry in dictionary)
				{
					if (!first)
					{
						builder.Append(',');
					}
					// Keys go through ToString, so an int key 3 is written as "3".
					WriteString(builder, entry.Key.ToString());
					builder.Append(':');
					Write(builder, entry.Value);
					first = false;
				}
				builder.Append('}');
			}
			else if (value is IList)
			{
				bool first = true;
				builder.Append('[');
				foreach (object item in (IList)value)
				{
					if (!first)
					{
						builder.Append(',');
					}
					Write(builder, item);
					first = false;
				}
				builder.Append(']');
			}
			else if (value is float || value is double || value is decimal)
			{
				// "R" keeps enough digits to read back the same double, and the invariant culture
				// always writes '.' as the decimal point. A float is widened first, so 0.1f prints
				// as 0.10000000149011612.
				builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong)
			{
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else
			{
				WriteString(builder, value.ToString());
			}
		}

		static void WriteString(StringBuilder builder, string text)
		{
			builder.Append('"');
			foreach (char c in text)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\b': builder.Append("\\b"); break;
					case '\f': builder.Append("\\f"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					default:
						if (c < ' ' || c > '~')
						{
							builder.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							builder.Append(c);
						}
						break;
				}
			}
			builder.Append('"');
		}

		class Parser
		{
			string json;
			/// <summary>
			/// Index of the next unread character; each Read method leaves it just past what it
			/// consumed.
			/// </summary>
			int position;

			public Parser(string json)
			{
				this.json = json;
			}

			public bool AtEnd
			{
				get { return position >= json.Length; }
			}

			public void SkipSpace()
			{
				// char.IsWhiteSpace accepts more characters than the four that JSON names as
				// whitespace.
				while (!AtEnd && char.IsWhiteSpace(json[position]))
				{
					position++;
				}
			}

			public object ReadValue()
			{
				SkipSpace();
				if (AtEnd)
				{
					throw new FormatException();
				}
				char c = json[position];
				if (c == '{')
				{
					return ReadObject();
				}
				if (c == '[')
				{
					return ReadArray();
				}
				if (c == '"')
				{
					return ReadString();
				}
				if (c == '-' || char.IsDigit(c))
				{
					return ReadNumber();
				}
				// ReadWord does not check the character after the word, so a word running on, as
				// in "[truex]", fails later at Expect instead.
				if (ReadWord("true"))
				{
					return true;
				}
				if (ReadWord("false"))
				{
					return false;
				}
				if (ReadWord("null"))
				{
					return null;
				}
				throw new FormatException();
			}

			Dictionary<string, object> ReadObject()
			{
				Dictionary<string, object> result = new Dictionary<string, object>();
				// Steps over the '{' that ReadValue has already seen; ReadArray and ReadString
				// skip their opening character the same way.
				position++;
				SkipSpace();
				if (!AtEnd && json[position] == '}')
				{
					position++;
					return result;
				}
				while (true)
				{
					SkipSpace();
					// Keys must be strings. After a comma this check also rejects a trailing
					// comma, as in {"a":1,}.
					if (AtEnd || json[position] != '"')
					{
						throw new FormatException();
					}
					string key = ReadString();
					Expect(':');
					// A repeated key keeps its last value.
					result[key] = ReadValue();
					SkipSpace();
					if (!AtEnd && json[position] == ',')
					{
						position++;
						continue;
					}
					Expect('}');
					return result;
				}
			}

			List<object> ReadArray()
			{
				List<object> result = new List<object>();
				position++;
				SkipSpace();
				if (!AtEnd && json[position] == ']')
				{
					position++;
					return result;
				}
				while (true)
				{
					// A trailing comma, as in [1,], makes ReadValue meet ']' and throw.
					result.Add(ReadValue());
					SkipSpace();
					if (!AtEnd && json[position] == ',')
					{
						position++;
						continue;
					}
					Expect(']');
					return result;
				}
			}

			string ReadString()
			{
				StringBuilder builder = new StringBuilder();
				position++;
				while (true)
				{
					if (AtEnd)
					{
						throw new FormatException();
					}
					char c = json[position++];
					if (c == '"')
					{
						return builder.ToString();
					}
					if (c != '\\')
					{
						builder.Append(c);
						continue;
					}
					if (AtEnd)
					{
						throw new FormatException();
					}
					c = json[position++];
					switch (c)
					{
						case '"': case '\\': case '/': builder.Append(c); break;
						case 'b': builder.Append('\b'); break;
						case 'f': builder.Append('\f'); break;
						case 'n': builder.Append('\n'); break;
						case 'r': builder.Append('\r'); break;
						case 't': builder.Append('\t'); break;
						case 'u':
							// Needs all four hex digits inside the text; int.Parse throws
							// FormatException on a non-hex digit, which Deserialize also catches.
							if (position + 4 > json.Length)
							{
								throw new FormatException();
							}
							builder.Append((char)int.Parse(json.Substring(position, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
							position += 4;
							break;
						default:
							throw new FormatException();
					}
				}
			}

			object ReadNumber()
			{
				int start = position;
				// Takes the whole run of number characters without checking their order, so "1-2"
				// is read as one token and double.Parse rejects it.
				while (!AtEnd && "+-0123456789.eE".IndexOf(json[position]) >= 0)
				{
					position++;
				}
				string number = json.Substring(start, position - start);
				long whole;
				// "42" gives long 42, while "4.2" or "1e3" gives double. "9223372036854775808"
				// overflows long and also becomes a double.
				if (number.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole))
				{
					return whole;
				}
				return double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
			}

			bool ReadWord(string word)
			{
				// Near the end of the text the ordinal compare sees fewer characters than the word
				// has, so "tru" does not match "true".
				if (string.CompareOrdinal(json, position, word, 0, word.Length) != 0)
				{
					return false;
				}
				position += word.Length;
				return true;
			}

			void Expect(char c)
			{
				// Skips whitespace first, so "[1 ]" and {"a" : 1} are accepted.
				SkipSpace();
				if (AtEnd || json[position] != c)
				{
					throw new FormatException();
				}
				position++;
			}
		}
	}
}
