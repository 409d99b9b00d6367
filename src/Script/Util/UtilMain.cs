// Small shared helpers: numbers with thousands separators, particle effect scaling.
using UnityEngine;
using System.Globalization;

public static class UtilMain
{
	public static string NumAddComma(long _num)
	{
		return _num.ToString("#,0", CultureInfo.InvariantCulture);
	}

	// scales the size and speed of every particle system under the object
	public static void ParticleScaleChange(GameObject _obj, float _scale)
	{
		ParticleSystem[] arr = _obj.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < arr.Length; i++)
		{
			arr[i].startSize *= _scale;
			arr[i].startSpeed *= _scale;
		}
	}
}
