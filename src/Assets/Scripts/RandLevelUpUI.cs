/*
 * Animates a unit's experience gain. BringIn stores the selected unit and shows the awarded
 * amount. It then sets the level label and the clipped gauge from the unit's level and exp before
 * the gain. Update fills the gauge each frame. Each time the gauge passes full, it calls SetLevel,
 * refreshes the stat text and spawns a rising level-up prefab, until the gauge reaches the unit's
 * current exp fraction. Touch checks run only after the fill stops.
 */
using UnityEngine;
using static DefineClass;

public class RandLevelUpUI : GetFreshUnitUI
{
	static public int AdExp		= 0;
	public static bool DoubleFlag;
	UnitData data; // 비교할 데이터
	UnitData PreUnitData; // 보정된 유닛데이터 재구성
	
	public TextMesh Level_Text;
	public TextMesh Exp_Text;
	public tk2dClippedSprite ClipGage;
	public tk2dTextMesh GetTotalExpText;
	public tk2dTextMesh UpInfo;
	
	public GameObject UpParentObj;
	
	int UiLevel; // UI 레벨
	float GagePercent; // UI 게이지 퍼센트
	bool GageUpCheck = true;
	
	public GameObject LevelUpPrefab;
	public GameObject PangPangEff;
	
	float SoundTimer = 0;
	
	void Start()
	{
	}

	public override void backPopUp()
	{
		base.backPopUp ();

		// After the popup closes, a notice is queued when any unit is in
		// GameData.MaxLevelUnitList.
		if(GameData.MaxLevelUnitList.Count > 0)
			PopUpManager.instance.addPopDialog(PopUpUI.MaxLevelRewarPopUp, new PopupData(PopupType.Notice, null, TextData.PopUpText[37]));
	}

	void Update()
	{
		if(!GageUpCheck){
			TouchCheck();
		}
		
		if(SoundTimer > 0)
		{
			SoundTimer -= Time.deltaTime;
			if(SoundTimer <= 0)
				SoundTimer = 0;
		}
		
		if(GageUpCheck) // 바
		{
			if(UiLevel <= data.level) // 레벨 비교
			{
				// Fill speed grows with the levels still to go. With two levels left the rate is
				// 0.4*2+0.4 = 1.2 per second; on the last level it is 0.4.
				GagePercent += Time.deltaTime * (0.4f * (data.level - UiLevel) + 0.4f);	// 게이지 퍼센트
				
				bool bLvUpCheck = false; // 추가로 해줘야할 레벨있는지
				while(GagePercent > 1f)
				{
					// On the target level the gauge is not rolled over. Any value above 1 is
					// clamped by the Percent check below.
					if(UiLevel == data.level)
						break;
					
					SetLevel(++UiLevel); // 다음레벨로 +1
					
					GagePercent -= 1; // 게이지 초기화
					
					bLvUpCheck = true; // 레벨업
				}
				
				if(bLvUpCheck) // 레벨업 했다
				{
					PreUnitData = GetUnitData(UiLevel, 0);	// 기본경험치 재설정
					UpInfo.text = PreUnitData.GetInfoText();	// info text 설정 해줌
					UpParentObj.SetActive(true); // 레벨업 히스토리 보이기
					
					CreateLevelUpPrefab();
					if(SoundTimer <= 0)
						SoundManager.instance.playFxSound( SoundIndex.in_ing);
				}
				
				// The exp span of the level is the difference of the two table values. A negative
				// previous value is treated as 0.
				int nPreLevelExp = TableDataManager.instance.get_UnitMaxExpData(UiLevel-1, (int)data.starNum );	// 이전레벨 경험치 가져옴
				if(nPreLevelExp<0) nPreLevelExp = 0;
				
				int nExp = TableDataManager.instance.get_UnitMaxExpData(UiLevel, (int)data.starNum )	- nPreLevelExp;	// 해당레벨 경험치 가져옴
				if(nExp<0) nExp = 0;
				
				Exp_Text.text = string.Format("{0}/{1}" , (int)(GagePercent * nExp), nExp);

				if(UiLevel == data.level) // 현재레벨과 같으면 모든 연출 종료
				{
					float Percent = 0;
					if(nExp>0)
						Percent = (data.exp - nPreLevelExp) / (float)nExp;	// 상승시킬 레벨 값이 여기까지 나온다

					if(Percent > 1f)
						Percent = 1f;

					if(GagePercent >= Percent)	// 게이지 수치가 상승하는것이 멈춘다
					{
						GagePercent = Percent;
						GageUpCheck = false;
						Exp_Text.text = string.Format("{0}/{1}" , (data.exp - nPreLevelExp), nExp);
					}
				}
			
				ClipGage.ClipRect = new Rect (0, 0, GagePercent, 1); // 클링 변경
			}
		}
	}

	void SetLevel(int _level)
	{
		UiLevel = _level; // 레벨업 이펙트 출력함수 넣어줌
		Level_Text.text = string.Format("Lv.{0}", _level);
	}
	
	public override void BringIn()
	{
		// Update reads data every frame, so it has to be assigned here before the gauge runs.
		data = GameData.selectUnitData; // 선택된 유닛데이터 저장
		
		base.BringIn();

		SoundManager.instance.playFxSound( SoundIndex.in_ing);

		GetTotalExpText.text = string.Format("+{0}xp", AdExp);
		GetTotalExpText.gameObject.SetActive(true);
		
		TransAni.Scale(GetTotalExpText.gameObject).set(new Vector3(1.5f,1.5f,1.5f), 1.0f, new EasingFunction(TransType.easeOutBounce));
		
		PreUnitData = GetUnitData(data.preLevel, data.preExp); // 연출되기 이전 정보 가져오기	
		unitAttInfo.text = PreUnitData.GetInfoText(); // 초기정보 고정

		SetLevel(data.preLevel);	// 연출전 레벨 가져옴
		
		int nPreLevelExp = TableDataManager.instance.get_UnitMaxExpData(UiLevel-1, (int)data.starNum);	// 이전레벨 경험치 가져옴
		if(nPreLevelExp<0) nPreLevelExp = 0;
		int nExp = TableDataManager.instance.get_UnitMaxExpData(UiLevel, (int)data.starNum) - nPreLevelExp;	// 해당레벨 경험치 가져옴
		GagePercent = 0;
		if(nExp>0)
			GagePercent = (data.preExp - nPreLevelExp) / (float)nExp;
		ClipGage.ClipRect = new Rect (0, 0, GagePercent, 1); // 클링 변경
	
		GameObject AttackEff = EffectManager.instance.make_PangPangEffect( this.transform );
		AttackEff.transform.localPosition = new Vector3 (320, 512, 0);
	}

	UnitData GetUnitData(int _level, int _exp)
	{
		UnitData _Unit = new UnitData(0, data.tableID, _level, data.skillLevel);

		_Unit.SetBreakLimit( data.BreakLimit );
		_Unit.reinforce = data.reinforce;
		// When _exp is 0, set_UnitExp is skipped and the constructor's exp is kept.
		if(_exp != 0)	_Unit.set_UnitExp(_level, _exp);	// 경험치 적용

		// Slot data is copied in only for reset_UnitData. It is then nulled, so the temporary unit
		// keeps none of the source's slot entries.
		for(int i=0; i < _Unit.slotData.Length; i++)
			_Unit.slotData[i] = data.slotData[i];

		_Unit.reset_UnitData(false);
		
		for(int i=0; i < _Unit.slotData.Length; i++)
			_Unit.slotData[i] = null;
		
		return _Unit;
	}

	void CreateLevelUpPrefab()
	{
		GameObject _obj 	= GameObject.Instantiate(LevelUpPrefab) as GameObject;
		Transform _trans 	= _obj.transform;
		_trans.parent 		= this.transform;
		_trans.localScale 	= Vector3.one;
		_trans.localPosition = new Vector3(326, 160, -10);
		
		// The prefab moves from y 160 to 293 over 0.8 seconds and is destroyed when the move
		// completes.
		TransAni.position( _obj ).set (new Vector3(326, 293, -10), 0.8f, delegate(Trans _tra)
		{
			GameObject.Destroy(_obj);
		});
	}
}
