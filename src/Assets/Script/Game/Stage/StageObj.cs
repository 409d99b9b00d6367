/*
 * Shows one stage marker on the world map: attribute icon, star row, stage number and an optional
 * friend badge. Clicks are reported through the delegate given to set_StageObj. The marker can
 * also run a two-second black-to-white fade.
 */
using UnityEngine;

public class StageObj : MonoBehaviour {
	private StageType stageType;
	public tk2dSprite attIcon;
	public tk2dTextMesh stageIndex;
	public tk2dSprite bossIcon;
	public tk2dSprite[] starImg;
	public tk2dUIItem selectItem;
	
	private StageEventDel eventDel; 
	private int index;
	private int uiIndex;
	private int chapterIndex;

	private float runTime = 0;

	private float endTime = 2f;
	
	bool bColorAni = false;

	FriendData m_pFriend;


	public void set_Color(Color _color){
		// bossIcon is optional, while attIcon must be set.
		if(bossIcon != null)bossIcon.color = _color;
		attIcon.color = _color;
	}

	public void set_ColorAni(){
		runTime = 0f;
		bColorAni = true;
	}

	void Update(){
		if (bColorAni) {
			runTime += Time.deltaTime;
			runTime = Mathf.Clamp(runTime, 0, endTime);

			set_Color(Color.Lerp (Color.black, Color.white, runTime / endTime));
			if(runTime >= endTime){
				runTime = 0;
				bColorAni = false;
			}
		}
	}

	public void set_StageObj(int _stageUIIndex, StageType _stageType ,NewStageData stageData ,StageEventDel _del){
		index = stageData.idx;
		uiIndex = _stageUIIndex;
		eventDel = _del;
		stageType = _stageType;
		// A friend badge is spawned as a child only when a friend is linked to this stage's id.
		// Castle markers get a smaller badge placed further left.
		if(FriendManager.instance.friendNum > 0){
			m_pFriend = FriendManager.instance.getStageFriend(stageData.idx);
			if(m_pFriend != null)
			{
				GameObject listobj = (GameObject)Instantiate(Resources.Load("K_UI/WorldMapUI/WorlMapFriendUnitListItem"));
				listobj.transform.parent = transform;
				if (stageType == StageType.Castle)
				{
					listobj.transform.localScale = new Vector3(0.7f, 0.7f,1);
					listobj.transform.localPosition = new Vector3(-240, 0, -50);
				}
				else
				{
					listobj.transform.localScale = Vector3.one;
					listobj.transform.localPosition = new Vector3(-125,70, -50);
				}
				listobj.GetComponent<WorlMapFriendUnitListItem>().setFriend(m_pFriend);
			}
		}
		// Castle markers stop here and keep the icon, stars and number set in the prefab.
		if (stageType == StageType.Castle)
			return;
		int starNum = UserMain.instance.get_StageStarNum (stageData.idx);
		bool bOn = starNum >= 1;
		// The next stage to play always shows its icon lit, even with zero stars.
		if (UserMain.instance.currentStage + 1 == index) { // 다음 진행할 스테이지 
			attIcon.SetSprite (get_AttIconName(stageData.mapAtt, true));
		} else {
			attIcon.SetSprite (get_AttIconName(stageData.mapAtt, bOn));
		}
		// Four or more stars swaps all three star images to MapStar1. The next loop then hides the
		// images above starNum: 2 stars hides starImg[2], 0 hides all three, and 4 hides none.
		bool bMode1Step = starNum >= 4;
		int i = 0;
		if (bMode1Step) {
			i = 3;
			for (; i>0; i--) {
				starImg[i-1].SetSprite("MapStar1");
			}
		}
		i = 3;
		for (; i>starNum; i--) {
			starImg[i-1].gameObject.SetActive(false);
		}
		stageIndex.text = uiIndex.ToString ();
		stageIndex.Commit ();
	}

	string get_AttIconName(Att att, bool bOn){
		string onoff = bOn ? "_On": "_Off";
		switch (stageType){
		case StageType.Normal:
			return "StageIcon_"+get_AttName(att) + onoff;
		case StageType.Boss:
			return "BossIcon_"+get_AttName(att) + onoff;
		case StageType.WorldBoss:
			return "WorldBoss_"+get_AttName(att) + onoff;
		default:
			Debug.LogError("Unkown stageType:" + stageType);
			return null;
		}
	}


	string get_AttName(Att att){
		switch (att){
		case Att.FIRE:
			return "Fire";
		case Att.WOOD:
			return "Wood";
		case Att.WATER:
			return "Water";
		case Att.LIGHT:
			return "Light";
		case Att.DARK:
			return "Dark";
		}
		// Any attribute not listed falls back to Fire.
		return "Fire";
	}

	void Start () {
	
		// A click calls eventDel, so set_StageObj must have assigned it before the marker can be
		// clicked.
		selectItem.OnClick += ClickUI;
	}
	
	void ClickUI(){
		if(TextData.debug)Debug.Log("ClickUI:"+index+" : "+stageType);
		eventDel (index, stageType);
 	 }
}
