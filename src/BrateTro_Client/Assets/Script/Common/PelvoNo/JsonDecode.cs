/*
 * Reads typed values out of a parsed JSON object held as a string-keyed dictionary. Subclasses
 * override the virtual Decode(Dictionary) to fill their fields, usually through the static ref
 * overloads, each of which forwards to one of the to* readers. The scalar readers catch any
 * failure, log the key and return a default, while the list readers and toDic let exceptions
 * through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class JsonDecode
{

	public JsonDecode ()
	{

	}
	
	/// <summary>
	/// Casts the raw parser output, so anything other than a Dictionary&lt;string, object&gt;
	/// throws InvalidCastException before the override runs.
	/// </summary>
	public void Decode( object _data)
	{
		Decode((Dictionary< string, object >)_data);
	}
	
	public virtual void Decode( Dictionary< string, object > _data)
	{
	}
	
	//================================================================
	
	public static void Decode( ref int _value, string _key ,Dictionary< string, object > _data)
	{
		// The field is always overwritten, so a missing or unconvertible key resets it to 0
		// instead of keeping its old value; the other scalar overloads do the same with their own
		// defaults.
		_value = toInt(_key,_data);
	}
	public static void Decode( ref string _value  , string _key ,Dictionary< string, object > _data)
	{
		_value = toString(_key,_data);
	}
	public static void Decode( ref long _value    , string _key ,Dictionary< string, object > _data)
	{
		_value = toLong(_key,_data);
	}
	public static void Decode( ref bool _value    , string _key ,Dictionary< string, object > _data)
	{
		_value = toBool(_key,_data);
	}
	public static void Decode( ref float _value   , string _key ,Dictionary< string, object > _data)
	{
		_value = toFloat(_key,_data);
	}
    public static void Decode(ref double _value, string _key, Dictionary<string, object> _data)
    {
        _value = toDouble(_key, _data);
    }
	public static void Decode( ref List<object> _value, string _key ,Dictionary< string, object > _data)
	{
		_value = toList(_key,_data);
	}
	
	public static void Decode( ref List<string> _value, string _key ,Dictionary< string, object > _data)
	{
		_value = toListString(_key,_data);
	}
	
	public static void Decode( ref DateTime _value, string _key ,Dictionary< string, object > _data)
	{
		string tempStr = toString(_key,_data);
		// An empty string, from a missing key or a null value, leaves _value untouched; a
		// non-empty string that DateTime.Parse rejects throws FormatException uncaught.
		if(tempStr != string.Empty)
		{
			_value = DateTime.Parse(tempStr);
		}
	}
	
	//==========================================
	
	public static object toDic( string _key,object _data)
	{
		return ((Dictionary< string, object >)_data)[_key];
	}
	
	public static int    toInt( string _key,Dictionary< string, object > _data)
	{
		try
		{
			// Fractional numbers round to the nearest integer, with ties going to even: 2.5
			// becomes 2 and 3.5 becomes 4. A null value gives 0 without logging.
			return Convert.ToInt32(_data[_key]);
		}
		catch
		{
			Debug.LogError("toInt Key == "+_key);
			return 0;
		}
	}
	public static string toString( string _key,Dictionary< string, object > _data)
	{
		try
		{
			return Convert.ToString(_data[_key]);
		}
		catch
		{
			Debug.LogError("toString Key == "+_key);
			return string.Empty;
		}
	}
	public static long   toLong( string _key,Dictionary< string, object > _data)
	{
		try
		{
			return Convert.ToInt64(_data[_key]);
		}
		catch
		{
			Debug.LogError("ToInt64 Key == "+_key);
			return 0;
		}
	}
	public static bool   toBool( string _key,Dictionary< string, object > _data)
	{
		try
		{ 
			return Convert.ToBoolean(_data[_key]);
		}
		catch
		{ 
			Debug.LogError("toBool Key == "+_key);
			return false;
		}
	}
	public static float  toFloat( string _key,Dictionary< string, object > _data)
	{
		try
		{
			return Convert.ToSingle(_data[_key]);
		}
		catch
		{
			Debug.LogError("toFloat Key == "+_key);
			return 0;
		}
	}
    public static double toDouble(string _key, Dictionary<string, object> _data)
    {
        try
        {
            return Convert.ToDouble(_data[_key]);
        }
        catch
        {
            Debug.LogError("toDouble Key == " + _key);
            return 0;
        }
    }
	public static List<object> toList( string _key,Dictionary< string, object > _data)
	{
		// There is no catch here: a missing key throws KeyNotFoundException and a value of another
		// list type throws InvalidCastException.
		return (List<object>)_data[_key];
	}
	
	public static List<string> toListString( string _key,Dictionary< string, object > _data)
	{
		return (List<string>)_data[_key];
	}
}
