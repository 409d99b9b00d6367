/*
 * Loads two tables of error text from local JSON resources: one keyed by error code, and one keyed
 * by result code that is chosen by the current locale. Each lookup method returns the stored text,
 * or a generic "ERROR CODE ( n )" string when the number is unknown.
 */
using System;
using System.Collections.Generic;

public class NetErrData
{
    Dictionary<int, object> ErrResultText = new Dictionary<int, object>();
    Dictionary<int, object> ErrCodeText = new Dictionary<int, object>();

	string key = "IDX";
	string values = "Text";

	public NetErrData()
	{
        List<System.Object> resultData = TextData.parsingJsonToList(ResourceManager.instance.LoadLocalText("NetError_Json"), "NetError");
        if (resultData != null)
        {
            foreach (object data in resultData)
            {
                Dictionary<string, object> table = (Dictionary<string, object>)data;
                // Dictionary.Add throws on a repeated IDX, so each table file must hold each
                // number only once.
                ErrCodeText.Add(Convert.ToInt32(table[key]), (object)table[values]);
            }
        }
        resultData = TextData.parsingJsonToList(ResourceManager.instance.LoadLocalText("NetErrorResult_Json_" + GameData.LocaleCode.ToString()), "NetErrorResult");
        if (resultData != null)
        {
            foreach (object data in resultData)
            {
                Dictionary<string, object> table = (Dictionary<string, object>)data;
                ErrResultText.Add(Convert.ToInt32(table[key]), (object)table[values]);
            }
            // Result code 331 gets a built-in message only when the locale file loaded but lacks
            // that code. If the file did not load, the lookup falls back to the generic string.
            if (!ErrResultText.ContainsKey(331))
            {
                ErrResultText.Add(331, (object)"던전이 닫혀 있습니다.\n시간을 확인하고 다시 와주세요.");
            }
        }
	}


    public string getCodeErrMsg(int _errCode)
    {
        if (ErrCodeText.ContainsKey(_errCode))
        {
            return ErrCodeText[_errCode].ToString();
        }
		return string.Format("ERROR CODE ( {0} )", _errCode);
	}

	public string getErrMsg(int _resultCode)
    {
        if (ErrResultText.ContainsKey(_resultCode))
        {
			return ErrResultText[_resultCode].ToString();
		}
        return string.Format("ERROR CODE ( {0} )", _resultCode);
	}
}
