/*
 * Maps column names to positions so that values in positional server rows can be read by name. The
 * instance methods first register a column list, taken either from a JSON reply's "Col" array or
 * from a list passed in. They then decode a value by looking its name up in that map. The static
 * helpers skip the map and search a given name list on every call.
 */
using System.Collections.Generic;


public class NetDecode {

	Dictionary<string, int> KeyIndex = new Dictionary<string, int>();

	public NetDecode(){}


	public void JsonKeySetting(string _jsonData)
	{
		Dictionary<string, object> resData = new Dictionary<string, object> ();

		resData = (Dictionary<string, object>)MiniJSON.Json.Deserialize(_jsonData);

		int nResultCode = JsonDecode.toInt("ResultCode", resData);

		// A nonzero ResultCode leaves the map as it was, so later Decode calls see only columns
		// registered by earlier successful calls.
		if(nResultCode != 0)
			return;
		List<string> dataCol = JsonDecode.toListString("Col", resData);

		// Names are stored by position. Registering a second list overwrites the index of any
		// repeated name but keeps names that appeared only in the first list.
		for (int i = 0; i < dataCol.Count; ++i)
		{
			KeyIndex[dataCol[i]] = i;
		}
	}


	public void JsonKeySetting(Dictionary<string, object> _data, List<string> _Coldata)
	{
		for (int i = 0; i < _Coldata.Count; ++i)
		{
			KeyIndex[_Coldata[i]] = i;
		}
	}



	int GetKey(string _key)
	{
		// Throws KeyNotFoundException for a name that was never registered.
		return KeyIndex[_key];
	}
	


	public void Decode(ref int _value, string _key, List<object> _data) { _value = System.Convert.ToInt32(_data[GetKey(_key)]);}
	public void Decode(ref string _value, string _key, List<string> _data) { _value = System.Convert.ToString(_data[GetKey(_key)]);}
	public void Decode(ref long _value, string _key, List<string> _data) { _value = System.Convert.ToInt64(_data[GetKey(_key)]);}
	public void Decode(ref bool _value, string _key, List<string> _data) { _value = System.Convert.ToBoolean(_data[GetKey(_key)]);}
	public void Decode(ref float _value, string _key, List<string> _data) { _value = System.Convert.ToSingle(_data[GetKey(_key)]);}
	public void Decode(ref double _value, string _key, List<string> _data) { _value = System.Convert.ToDouble(_data[GetKey(_key)]);}




	/// <summary>
	/// IndexOf returns -1 for a name that is not in the list, and indexing the data with -1 then
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	public static int Decode_Int32(string _key, List<string> _keyList, List<System.Object> _data){ return System.Convert.ToInt32(_data[_keyList.IndexOf(_key)]);}
	public static bool Decode_Bool(string _key, List<string> _keyList, List<System.Object> _data){ return System.Convert.ToBoolean(_data[_keyList.IndexOf(_key)]);}
	public static string Decode_String(string _key, List<string> _keyList, List<System.Object> _data){ return System.Convert.ToString(_data[_keyList.IndexOf(_key)]);}
	public static float Decode_Float(string _key, List<string> _keyList, List<System.Object> _data){ return System.Convert.ToSingle(_data[_keyList.IndexOf(_key)]);}
	/// <summary>
	/// Reads an integer and scales it by 0.001, so 1500 becomes 1.5f.
	/// </summary>
	public static float Decode_Time(string _key, List<string> _keyList, List<System.Object> _data){ return System.Convert.ToInt32(_data[_keyList.IndexOf(_key)]) * 0.001f;}
};


///////////////// End of File //////////////////
