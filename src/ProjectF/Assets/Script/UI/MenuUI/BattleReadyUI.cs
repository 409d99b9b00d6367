/*
 * Shows the pre-battle screen: the title with the win points, ten unit icons, and both players'
 * pictures and level-and-name lines. Init runs on every BringIn and reuses icons it made before.
 * Picture downloads are queued in PicDown, and Update advances them each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleReadyUI : UIBase {

	public GameObject UnitPrefab;
	public TextLabel Title_Text;
	public tk2dSpriteFromTexture[] PictureTexture;
	public TextLabel[] UserInfo_Text;
	public Transform[] UnitParent;
	
	public Texture DefaultTexture;
		
	/// <summary>
	/// Holds the queued picture downloads. They only make progress while Update calls
	/// PicDown.Update.
	/// </summary>
	TextureDownList PicDown = new TextureDownList();
	
	List<UnitIconObj> ListIcon = new List<UnitIconObj>();
	
	void Start () {
	
	}
	
	void Update () {
		PicDown.Update();
	}
	
	public override void BringIn()
	{
		base.BringIn();
		Init();
	}
	
	public void Init()
	{
		SetTitle();
		UnitData[] MyUnitData = BattleManager.instance.myUserData.battleUnitData;
		UnitData[] EnemyUnitData = BattleManager.instance.enemyUserData.battleUnitData;
		// Slots 0 to 4 show the enemy's first five units and slots 5 to 9 show the player's, so
		// slot 7 takes MyUnitData[2].
		for(int i = 0; i < 10; i ++)
		{
			if(i < 5)
			{
				CreateUnitObject(i,EnemyUnitData[i],UnitParent[i]);
			}else{
				CreateUnitObject(i,MyUnitData[i-5],UnitParent[i]);
			}
		}
		// The player's level is copied from UserMain before SetUserInfo(…, 1) formats it into the
		// info text.
		BattleManager.instance.myUserData.Level = UserMain.instance.playerLv;
		SetUserInfo(BattleManager.instance.enemyUserData,0);
		SetUserInfo(BattleManager.instance.myUserData,1);
	}
	
	void CreateUnitObject(int _index,UnitData _unit,Transform _parent)
	{
		// Icons are created only for slot indexes not yet in ListIcon, so slot i matches
		// ListIcon[i] when slots are filled in order.
		if(ListIcon.Count <= _index)
		{
			GameObject NewObject = Instantiate(UnitPrefab) as GameObject;
			Transform NewTransf = NewObject.transform;
			NewTransf.parent = _parent;			
			NewTransf.localScale = Vector3.one;
			NewTransf.localPosition = Vector3.zero;
			ListIcon.Add(NewObject.GetComponent<UnitIconObj>());
		}
		ListIcon[_index].SetUnit(_unit);
		ListIcon[_index].SetPartyImage(UserMain.instance.selectPartyIndex);
	}

	void SetUserInfo(BattleUserData _user,int _index)
	{
		// Shows the default texture right away, and the queued download of imgUrl can replace it
		// later.
		PictureTexture[_index].texture = DefaultTexture;
		PictureTexture[_index].ForceBuild();
		PicDown.AddData(PictureTexture[_index], _user.imgUrl, Vector3.one);
		UserInfo_Text[_index].text = string.Format(TextData.BattleText[14],_user.Level,_user.userName);
	}
	
	void SetTitle()
	{
		Title_Text.text = string.Format(TextData.BattleText[15],BattleManager.instance.WinPoint);
	}

}
