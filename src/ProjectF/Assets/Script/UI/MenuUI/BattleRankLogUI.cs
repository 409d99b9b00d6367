/*
 * Fills one rank history row: the season index and the rank class with its final rank, using
 * BattleText format strings 0 and 1.
 */
using UnityEngine;

public class BattleRankLogUI : MonoBehaviour {

	public TextMesh Week_Text;
	public TextMesh Info_Text;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void SetData(BattleRankRecodeData _data)
	{
		Week_Text.text = string.Format(TextData.BattleText[0],_data.SsnIdx);
		Info_Text.text = string.Format(TextData.BattleText[1],_data.RkCls,_data.FinRk);
	}

}
