/*
 * Loads the ChattingData text, strips newlines and splits it on commas into the static textdata
 * array. Empty text leaves textdata unchanged.
 */
using UnityEngine;



public class ChattingData {

	public static string[] textdata = null;
	public ChattingData ()
	{
	}



	public static void loadChatText()
	{

		 string property = ResourceManager.instance.LoadLocalText("ChattingData");

		if(!string.IsNullOrEmpty(property))
		{
			property = property.Replace(System.Environment.NewLine, string.Empty);
			textdata = property.Split(',');
		}
	}
}
