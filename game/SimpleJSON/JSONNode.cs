/*
 * JSON node base class: the members JSONClass, JSONArray and JSONData override, value
 * conversions through Value, string escaping, null comparison, and a small text parser.
 * Also JSONLazyCreator, the stand-in an array returns for an index past its end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		public virtual JSONNode this[string aKey] { get { return null; } set { } }
		public virtual JSONNode this[int aIndex] { get { return null; } set { } }

		public virtual int Count { get { return 0; } }

		public virtual void Add(string aKey, JSONNode aItem) { }

		public virtual JSONNode Remove(string aKey) { return null; }
		public virtual JSONNode Remove(int aIndex) { return null; }
		public virtual JSONNode Remove(JSONNode aNode) { return aNode; }

		public virtual IEnumerable<JSONNode> Childs
		{
			get { yield break; }
		}

		public virtual string Value
		{
			get { return ""; }
			set { }
		}

		public override string ToString()
		{
			return "JSONNode";
		}
		public virtual string ToString(string aPrefix)
		{
			return "JSONNode";
		}

		public virtual void Serialize(BinaryWriter aWriter) { }

		// The conversions go through Value with the current culture, the same one the
		// ToString() calls of the setters (and of Store, for floats) write with.
		public virtual int AsInt
		{
			get
			{
				int v;
				return int.TryParse(Value, out v) ? v : 0;
			}
			set { Value = value.ToString(); }
		}
		public virtual float AsFloat
		{
			get
			{
				float v;
				return float.TryParse(Value, out v) ? v : 0f;
			}
			set { Value = value.ToString(); }
		}
		public virtual double AsDouble
		{
			get
			{
				double v;
				return double.TryParse(Value, out v) ? v : 0.0;
			}
			set { Value = value.ToString(); }
		}
		public virtual bool AsBool
		{
			get
			{
				bool v;
				if (bool.TryParse(Value, out v))
					return v;
				return !string.IsNullOrEmpty(Value);
			}
			set { Value = value.ToString(); }
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}
		public static implicit operator string(JSONNode d)
		{
			return (d == null) ? null : d.Value;
		}

		// A JSONLazyCreator counts as null, so a read past the end of an array compares == null.
		public static bool operator ==(JSONNode a, object b)
		{
			if (object.ReferenceEquals(a, b))
				return true;
			bool aNull = object.ReferenceEquals(a, null);
			bool bNull = object.ReferenceEquals(b, null);
			return (bNull && (aNull || a is JSONLazyCreator)) || (aNull && b is JSONLazyCreator);
		}
		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}
		public override bool Equals(object obj)
		{
			return this == obj;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static string Escape(string aText)
		{
			if (aText == null)
				return "";
			StringBuilder result = new StringBuilder(aText.Length + 8);
			foreach (char c in aText)
			{
				switch (c)
				{
					case '\\': result.Append("\\\\"); break;
					case '\"': result.Append("\\\""); break;
					case '\n': result.Append("\\n"); break;
					case '\r': result.Append("\\r"); break;
					case '\t': result.Append("\\t"); break;
					case '\b': result.Append("\\b"); break;
					case '\f': result.Append("\\f"); break;
					default: result.Append(c); break;
				}
			}
			return result.ToString();
		}

		/// <summary>
		/// Objects become JSONClass, arrays JSONArray, quoted strings and bare tokens (numbers,
		/// true, false, null) JSONData. Empty or blank text gives null; malformed text throws.
		/// </summary>
		public static JSONNode Parse(string aJSON)
		{
			if (aJSON == null)
				return null;
			int pos = 0;
			SkipSpace(aJSON, ref pos);
			if (pos >= aJSON.Length)
				return null;
			JSONNode result = ParseValue(aJSON, ref pos);
			SkipSpace(aJSON, ref pos);
			if (pos < aJSON.Length)
				throw new Exception("JSON Parse: unexpected '" + aJSON[pos] + "' at " + pos);
			return result;
		}

		private static void SkipSpace(string aJSON, ref int pos)
		{
			while (pos < aJSON.Length && char.IsWhiteSpace(aJSON[pos]))
				pos++;
		}

		// Reads one value starting at a non-blank character and leaves pos just after it.
		private static JSONNode ParseValue(string aJSON, ref int pos)
		{
			if (pos >= aJSON.Length)
				throw new Exception("JSON Parse: unexpected end of text");
			char c = aJSON[pos];
			if (c == '{')
				return ParseContainer(aJSON, ref pos, new JSONClass(), '}');
			if (c == '[')
				return ParseContainer(aJSON, ref pos, new JSONArray(), ']');
			if (c == '\"')
				return new JSONData(ParseString(aJSON, ref pos));
			if (c == '}' || c == ']' || c == ',' || c == ':')
				throw new Exception("JSON Parse: unexpected '" + c + "' at " + pos);

			// A bare token runs up to the next separator or closing bracket.
			int start = pos;
			while (pos < aJSON.Length && ",:]}[{\"".IndexOf(aJSON[pos]) < 0)
				pos++;
			return new JSONData(aJSON.Substring(start, pos - start).Trim());
		}

		// Reads an object or array whose opening bracket is at pos; object entries go through the
		// key indexer rather than Add, so an empty key is kept instead of becoming a new Guid.
		private static JSONNode ParseContainer(string aJSON, ref int pos, JSONNode aNode, char aClose)
		{
			bool isObject = (aClose == '}');
			pos++;
			SkipSpace(aJSON, ref pos);
			if (pos < aJSON.Length && aJSON[pos] == aClose)
			{
				pos++;
				return aNode;
			}
			while (true)
			{
				SkipSpace(aJSON, ref pos);
				string key = "";
				if (isObject)
				{
					if (pos >= aJSON.Length || aJSON[pos] != '\"')
						throw new Exception("JSON Parse: expected a quoted key at " + pos);
					key = ParseString(aJSON, ref pos);
					SkipSpace(aJSON, ref pos);
					if (pos >= aJSON.Length || aJSON[pos] != ':')
						throw new Exception("JSON Parse: expected ':' at " + pos);
					pos++;
					SkipSpace(aJSON, ref pos);
				}
				JSONNode item = ParseValue(aJSON, ref pos);
				if (isObject)
					aNode[key] = item;
				else
					aNode.Add(key, item);

				SkipSpace(aJSON, ref pos);
				if (pos >= aJSON.Length)
					throw new Exception("JSON Parse: missing '" + aClose + "'");
				char c = aJSON[pos++];
				if (c == aClose)
					return aNode;
				if (c != ',')
					throw new Exception("JSON Parse: unexpected '" + c + "' at " + (pos - 1));
			}
		}

		// Reads a quoted string whose opening quote is at pos and leaves pos after the closing one.
		private static string ParseString(string aJSON, ref int pos)
		{
			StringBuilder result = new StringBuilder();
			pos++;
			while (pos < aJSON.Length)
			{
				char c = aJSON[pos++];
				if (c == '\"')
					return result.ToString();
				if (c != '\\')
				{
					result.Append(c);
					continue;
				}
				if (pos >= aJSON.Length)
					break;
				char e = aJSON[pos++];
				switch (e)
				{
					case 'b': result.Append('\b'); break;
					case 'f': result.Append('\f'); break;
					case 'n': result.Append('\n'); break;
					case 'r': result.Append('\r'); break;
					case 't': result.Append('\t'); break;
					case 'u':
						int code;
						if (pos + 4 > aJSON.Length || !int.TryParse(aJSON.Substring(pos, 4),
							System.Globalization.NumberStyles.AllowHexSpecifier, null, out code))
							throw new Exception("JSON Parse: bad \\u escape at " + (pos - 2));
						result.Append((char)code);
						pos += 4;
						break;
					default: result.Append(e); break; // \" \\ \/ and anything else: the char itself
				}
			}
			throw new Exception("JSON Parse: unterminated string");
		}
	} // End of JSONNode

	/// <summary>
	/// Reads as null; a value written through it is added to the node it is bound to.
	/// </summary>
	public class JSONLazyCreator : JSONNode
	{
		private JSONNode m_Node;

		public JSONLazyCreator(JSONNode aNode)
		{
			m_Node = aNode;
		}

		public override JSONNode this[int aIndex]
		{
			get { return new JSONLazyCreator(m_Node); }
			set { Add("", value); }
		}

		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(m_Node); }
			set { Add(aKey, value); }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			if (!object.ReferenceEquals(m_Node, null))
				m_Node.Add(aKey, aItem);
		}
	} // End of JSONLazyCreator
}
