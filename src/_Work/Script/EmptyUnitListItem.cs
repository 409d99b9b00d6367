/*
 * Labels an empty unit slot with UnitUI text 24 plus a one-based number, so index 0 shows 1.
 */
using UnityEngine;

public class EmptyUnitListItem : MonoBehaviour 
{

	public TextMesh emptyText;

	public void set_EmptyIndex(int index)
	{

		int num = index + 1;

		emptyText.text = TextData.UnitUI [24] + num;

	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
