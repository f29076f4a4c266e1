/*
 * Static helpers around Ferr_JSONValue: parsing text with errors caught, turning an object's
 * public fields into a one-level JSON value, and splitting text on a delimiter while respecting
 * quotes and, optionally, nesting.
 */
using System;
using System.Collections.Generic;

public static class Ferr_JSON
{
	public static bool failed;

	public static Exception error;

	/// <summary>
	/// Resets failed and error on each call, so they describe only the latest parse. An exception
	/// is stored rather than rethrown, and the value built so far is still returned.
	/// </summary>
	public static Ferr_JSONValue Parse(string aText)
	{
		Ferr_JSONValue result = null;
		Ferr_JSON.failed = false;
		Ferr_JSON.error = null;
		try
		{
			result = new Ferr_JSONValue();
			result.FromString(aText);
		}
		catch (Exception ex)
		{
			Ferr_JSON.error = ex;
			Ferr_JSON.failed = true;
		}
		return result;
	}

	/// <summary>
	/// Reads public instance fields one level deep: every number becomes a float, strings and bools
	/// are kept, null stays null and anything else is stored as its ToString text.
	/// </summary>
	public static Ferr_JSONValue MakeShallow(object obj)
	{
		System.Type type = obj.GetType();
		System.Reflection.FieldInfo[] fields = type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
		Ferr_JSONValue json = new Ferr_JSONValue();
		for (int i = 0; i < fields.Length; i++)
		{
			object value = fields[i].GetValue(obj);
			if (value is float || value is int || value is double || value is long)
			{
				json[fields[i].Name] = Convert.ToSingle(value);
			}
			else if (value is string)
			{
				json[fields[i].Name] = (string)value;
			}
			else if (value is bool)
			{
				json[fields[i].Name] = (bool)value;
			}
			else
			{
				json[fields[i].Name] = value == null ? null : value.ToString();
			}
		}
		return json;
	}

	/// <summary>
	/// Delimiters inside double quotes never split; with aOuterOnly, those inside braces or
	/// brackets don't either, so a,{b,c},d gives a, {b,c} and d. Pieces are not trimmed, empty
	/// middle pieces are kept and an empty last piece is dropped.
	/// </summary>
	public static string[] _Split(string aText, char aDelimeter, bool aOuterOnly = false)
	{
		List<string> list = new List<string>();
		string current = string.Empty;
		bool inQuotes = false;
		int depth = 0;
		for (int i = 0; i < aText.Length; i++)
		{
			if (aText[i] == '"')
			{
				inQuotes = !inQuotes;
			}
			if (aText[i] == '{' || aText[i] == '[')
			{
				depth++;
			}
			if (aText[i] == '}' || aText[i] == ']')
			{
				depth--;
			}
			if ((!aOuterOnly || depth <= 0) && !inQuotes && aText[i] == aDelimeter)
			{
				list.Add(current);
				current = string.Empty;
			}
			else
			{
				current += aText[i];
			}
		}
		if (current != string.Empty)
		{
			list.Add(current);
		}
		return list.ToArray();
	}
}
