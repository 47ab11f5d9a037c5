// Replaces JSONObject (an outside JSON library that no package registry serves): reads the
// server's replies and builds the JSON the game sends. Parsing hands on to System.Text.Json
// (JsonDocument); ToString writes compact JSON that reads back the same. Numbers keep their
// JSON text, so large values come back exactly through GetDecimalValue.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	enum Kind { NULL, OBJECT, ARRAY, STRING, NUMBER, BOOL }

	Kind m_eKind;											// NULL unless set
	readonly List<string> m_astrKeys = new List<string>();	// the field names of an object, in list order
	string m_strNumber = "0";									// a number's JSON text

	public List<JSONObject> list = new List<JSONObject>();	// an object's field values or an array's items
	public string str;
	public float n;
	public bool b;

	/// <summary>An empty object, ready for AddField (or for Add, which makes it an array).</summary>
	public JSONObject()
	{
		m_eKind = Kind.OBJECT;
	}

	/// <summary>Parses JSON text; empty text or text that is not JSON gives a null value (every field reads as missing).</summary>
	public JSONObject(string strJson)
	{
		if (string.IsNullOrWhiteSpace(strJson))
			return;
		try
		{
			using (JsonDocument rDoc = JsonDocument.Parse(strJson))
			{
				Read(rDoc.RootElement);
			}
		}
		catch (JsonException)
		{
			// Parse fails before Read, so the value stays null.
		}
	}

	// The depth limit and the strictness flags of the original make no difference to what the
	// callers read.
	public JSONObject(string strJson, int iMaxDepth, bool bStoreExcessLevels, bool bStrict) : this(strJson)
	{
	}

	JSONObject(JsonElement rElement)
	{
		Read(rElement);
	}

	void Read(JsonElement rElement)
	{
		switch (rElement.ValueKind)
		{
		case JsonValueKind.Object:
			m_eKind = Kind.OBJECT;
			foreach (JsonProperty rProp in rElement.EnumerateObject())
			{
				m_astrKeys.Add(rProp.Name);
				list.Add(new JSONObject(rProp.Value));
			}
			break;
		case JsonValueKind.Array:
			m_eKind = Kind.ARRAY;
			foreach (JsonElement rItem in rElement.EnumerateArray())
				list.Add(new JSONObject(rItem));
			break;
		case JsonValueKind.String:
			SetString(rElement.GetString());
			break;
		case JsonValueKind.Number:
			SetNumber(rElement.GetRawText());
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			m_eKind = Kind.BOOL;
			b = rElement.ValueKind == JsonValueKind.True;
			break;
		}
	}

	void SetString(string strValue)
	{
		m_eKind = Kind.STRING;
		str = strValue;
	}

	void SetNumber(string strNumber)
	{
		m_eKind = Kind.NUMBER;
		m_strNumber = strNumber;
		n = (float)double.Parse(strNumber, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	/// <summary>The value of a field; null when this is not an object or has no such field.</summary>
	public JSONObject this[string strKey]
	{
		get
		{
			int i = m_eKind == Kind.OBJECT ? m_astrKeys.IndexOf(strKey) : -1;
			return i < 0 ? null : list[i];
		}
	}

	public bool HasField(string strKey)
	{
		return this[strKey] != null;
	}

	/// <summary>Adds a field, turning a fresh value into an object. A null value is written as JSON null.</summary>
	public void AddField(string strKey, JSONObject lpValue)
	{
		m_eKind = Kind.OBJECT;
		m_astrKeys.Add(strKey);
		list.Add(lpValue ?? new JSONObject(null as string));	// a JSON null
	}

	public void AddField(string strKey, string strValue)
	{
		JSONObject lpValue = new JSONObject(null as string);
		if (strValue != null)
			lpValue.SetString(strValue);
		AddField(strKey, lpValue);
	}

	public void AddField(string strKey, int iValue)
	{
		JSONObject lpValue = new JSONObject();
		lpValue.SetNumber(iValue.ToString(CultureInfo.InvariantCulture));
		AddField(strKey, lpValue);
	}

	/// <summary>Appends a string item, turning a fresh value into an array.</summary>
	public void Add(string strValue)
	{
		JSONObject lpValue = new JSONObject(null as string);
		if (strValue != null)
			lpValue.SetString(strValue);
		m_eKind = Kind.ARRAY;
		list.Add(lpValue);
	}

	// A number, or a string holding one (servers send either), read as double; anything else is 0.
	public double GetNumberValue()
	{
		if (m_eKind == Kind.NUMBER)
			return double.Parse(m_strNumber, NumberStyles.Float, CultureInfo.InvariantCulture);
		if (m_eKind == Kind.STRING && double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out double dValue))
			return dValue;
		return m_eKind == Kind.BOOL && b ? 1 : 0;
	}

	/// <summary>A field read as double; a missing field reads as 0.</summary>
	public double GetNumberValue(string strKey)
	{
		JSONObject lpValue = this[strKey];
		return lpValue == null ? 0 : lpValue.GetNumberValue();
	}

	public decimal GetDecimalValue()
	{
		if (m_eKind == Kind.NUMBER)
			return decimal.Parse(m_strNumber, NumberStyles.Float, CultureInfo.InvariantCulture);
		if (m_eKind == Kind.STRING && decimal.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal mValue))
			return mValue;
		return m_eKind == Kind.BOOL && b ? 1 : 0;
	}

	public decimal GetDecimalValue(string strKey)
	{
		JSONObject lpValue = this[strKey];
		return lpValue == null ? 0 : lpValue.GetDecimalValue();
	}

	/// <summary>A string field as it is, any other field as its JSON text; a missing field reads as "".</summary>
	public string GetStringValue(string strKey)
	{
		JSONObject lpValue = this[strKey];
		if (lpValue == null)
			return string.Empty;
		return lpValue.m_eKind == Kind.STRING ? lpValue.str : lpValue.ToString();
	}

	/// <summary>A bool field, or a number field other than 0; anything else is false.</summary>
	public bool GetBoolValue(string strKey)
	{
		JSONObject lpValue = this[strKey];
		if (lpValue == null)
			return false;
		return lpValue.m_eKind == Kind.BOOL ? lpValue.b : lpValue.GetNumberValue() != 0;
	}

	// `if (lpJson)` tests for a value. Operators true/false rather than a conversion to bool, so
	// that calls such as Console.WriteLine(lpJson) still take the object overload.
	public static bool operator true(JSONObject lpJson)
	{
		return !ReferenceEquals(lpJson, null);
	}

	public static bool operator false(JSONObject lpJson)
	{
		return ReferenceEquals(lpJson, null);
	}

	/// <summary>Compact JSON. Characters outside ASCII are written as they are, not escaped.</summary>
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		Write(sb);
		return sb.ToString();
	}

	void Write(StringBuilder sb)
	{
		switch (m_eKind)
		{
		case Kind.OBJECT:
			sb.Append('{');
			for (int i = 0; i < list.Count; ++i)
			{
				if (i > 0)
					sb.Append(',');
				WriteString(sb, m_astrKeys[i]);
				sb.Append(':');
				list[i].Write(sb);
			}
			sb.Append('}');
			break;
		case Kind.ARRAY:
			sb.Append('[');
			for (int i = 0; i < list.Count; ++i)
			{
				if (i > 0)
					sb.Append(',');
				list[i].Write(sb);
			}
			sb.Append(']');
			break;
		case Kind.STRING:
			WriteString(sb, str);
			break;
		case Kind.NUMBER:
			sb.Append(m_strNumber);
			break;
		case Kind.BOOL:
			sb.Append(b ? "true" : "false");
			break;
		default:
			sb.Append("null");
			break;
		}
	}

	static void WriteString(StringBuilder sb, string strValue)
	{
		sb.Append('"');
		foreach (char c in strValue)
		{
			switch (c)
			{
			case '"': sb.Append("\\\""); break;
			case '\\': sb.Append("\\\\"); break;
			case '\n': sb.Append("\\n"); break;
			case '\r': sb.Append("\\r"); break;
			case '\t': sb.Append("\\t"); break;
			default:
				if (c < ' ')
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				else
					sb.Append(c);
				break;
			}
		}
		sb.Append('"');
	}
}
