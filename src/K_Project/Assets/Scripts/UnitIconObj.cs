using System;
using UnityEngine;
using System.IO;
using static DefineClass;

public class UnitIconObj : MonoBehaviour
{
	public tk2dSpriteFromTexture		unitCardImg 		= null;		// Unit Card Texture	- 이미지
	
	//tk2dSprite 는 Image의 앵커 점... 어쩌고저쩌고 동적으로 해줌.. 엄청 느리당
	//tk2dSpriteFromTexture 데이터 갖고있으면 가벼운거
	//UnitCardSprite 는 더이상 사용하지 않음
	public tk2dSprite					UnitCardSprite 			= null;		// Unit Card 

	public tk2dTextMesh					unitLevelText			= null;		// Level 1				- 레벨
	
	public tk2dSprite					starNumImg				= null;		// star					- 레어도
	public tk2dSprite					classBackImg			= null;		// charater				- 속성
	public tk2dSprite					attImg					= null;		// water				- 속성
	
	public tk2dSprite					PartyImg				= null;		// ...					- 파티체크 설정
	
	public GameObject					AddRefObj				= null;		// ...					- 강화횟수
	
	public tk2dTextMesh					AddText					= null;		// 강화횟수 수치

	public tk2dSprite					RoundBox_sprite;					// 테두리

	//등급 둘러싸는 이펙트 체크
	private GameObject gradeEffect;
	
	private UnitData					data;
	private string						imgName;										//이미지 이름

	private UnitItemType				uiType;											// 유닛아이콘 타입
	
	public bool UnitLoadFlag		= false;											// 유닛로드가 완료되었는지 확인
	
	private bool 						activeFlag = true;								// 활성 상태
	private string NameLoadCheck = string.Empty;										// 유닛 이미지 중복 확인용

	//unitData 프로퍼티
	//PartyUnitIconObj.cs 에서 사용
	public UnitData unitdata
	{
		get {
			return this.data;
		}
	}



	// Use this for initialization
	void Start()
	{
	}
	//유저 아이콘 객체 파괴
	void OnDestroy()
	{
		Release();
	}
	// Update is called once per frame
	void Update()
	{
	}

	//UnitIconLIstView.cs 에서 호출
	public void Release()
	{
		
		//리소스 매니저에서.. releaseImage(imgName);
		if(imgName != null)
		{
			if(ImageManager.instance != null)
			{
				ImageManager.instance.releaseImage(imgName);
			}
			if(unitCardImg != null)
			{
				unitCardImg.Clear();
			}
			imgName = null;
			NameLoadCheck = string.Empty;
		}
	}



	//유닛데이터를 세팅
	// 여기 쓰는곳 
	// SellractUnitList 파견 보낼 유닛을 리스트로 보여줌
	// SelectUnitListPopup 파견 받기눌렀을때 유닛리스트로 보여줌
	// UnitEnchantSelectUI
	// UnitEvolveSelectUI
	// UnitBreakSelectUI - 쓰이는곳 확인
	// UnitSynthSelectUI - 용병 합성 리스트에서만 쓰임
	// UnitEvolutionAniUI
	// UnitEnchantAniUI - 슬롯에 장착할 용병 리스트 만들때 쓰임 - 이 안에서만 쓰임
	public void SetUnit(int _unitTableID, UnitTableData _unit)
	{
		SetUnit(new UnitData(_unitTableID, _unit, 1, 1, 0, 0));
	}
	
	//리스트에 있는 각각의 객체를 유닛데이타를 가지고 init
	// SellractUnitList 파견 보낼 유닛을 리스트로 보여줌
	// SelectUnitListPopup 파견 받기눌렀을때 유닛리스트로 보여줌
	public void SetUnit(UnitData _unit)
	{
		SetUnit(UnitItemType.MyUnit, _unit, true);
	}

	//이거 여기서 사용안함 UnitBookUnitListView.cs 에서 쓰임
	public void SetUnit(UnitItemType _type, UnitData _unit)
	{
		SetUnit(_type, _unit, true);
	}

	public void SetUnit(UnitItemType _type, UnitData _unit , bool _Load)
	{
		// Unit Exist check
		this.SetActive(_unit == null == false);

		data = _unit;
		
		//유닛 아이콘
		uiType = _type;
		
		// Remove GradeEffect
		if(this.gradeEffect != null)
		GameObject.Destroy(gradeEffect);
		
		// invalid input return
		if(_unit == null)
		{
			return;
		}

		// Set Level text - 레벨 표시
		this.unitLevelText.text = string.Format(TextData.PopUpText[2], _unit.level);
		// 레어도 - star
		this.starNumImg.SetSprite("CommonIcon_"+(15+_unit.starNum));

		gradeEffect = EffectManager.instance.make_UnitGradeEffect ( this.classBackImg.transform , _unit.starNum, _unit.unitAtt );

		// An attribute outside these cases keeps the previous sprite.
		switch(_unit.unitAtt)
		{
			case Att.FIRE:	this.attImg.SetSprite("CommonIcon_00");	break;
			case Att.WATER:	this.attImg.SetSprite("CommonIcon_02");	break;
			case Att.WOOD:	this.attImg.SetSprite("CommonIcon_01");	break;
			case Att.LIGHT:	this.attImg.SetSprite("CommonIcon_03");	break;
			case Att.DARK:	this.attImg.SetSprite("CommonIcon_04");	break;
		}

		
		if(_Load)
		{
			SetImageIcon(data.tableID);
		}

		//** 파티쪽에 들어가있는지 안들어가있는지 검사
		SetPartyImage();

		AddRefObj.SetActive(data.reinforce>0);
		if(data.reinforce>0)
		{
			AddText.text = data.reinforce.ToString();
		}
		
		//교체
		if(data.BreakLimit == 0){
			RoundBox_sprite.SetSprite( "Charater_01" );
		}else if(data.BreakLimit == 1){
			RoundBox_sprite.SetSprite( "Charater_04" ); 
		}else if(data.BreakLimit == 2){
			RoundBox_sprite.SetSprite( "Charater_05" ); 
		}else if(data.BreakLimit == 3){
			RoundBox_sprite.SetSprite( "Charater_06" ); 
		}
	}

	//이것도 여기서 안씀
	public void SetUnitTable(UnitItemType _type, int nTableID)
	{
		// Unit Exist check
		this.SetActive(true);

		data = null;
		
		//유닛 아이콘
		uiType = _type;
		// Remove GradeEffect
		if(this.gradeEffect != null)
			GameObject.Destroy(gradeEffect);
		
		// invalid input return
		UnitTableData _unit = TableDataManager.instance.get_UnitTableData( nTableID );
		
		if( _unit == null )
		{
			// The icon was enabled above and is hidden again when the table has no entry for this
			// ID.
			SetActive(false);
			return;
		}

		// Set Level text - 레벨 down
		this.unitLevelText.gameObject.SetActive(false);
		// 레어도 Star
		this.starNumImg.SetSprite("CommonIcon_"+(15+_unit.starNum));

		gradeEffect = EffectManager.instance.make_UnitGradeEffect ( this.classBackImg.transform , _unit.starNum, _unit.unitAtt );

		this.attImg.SetSprite(IconAttSpriteName(_unit.unitAtt));
		
		SetImageIcon(nTableID);
		SetPartyImage();
	}
	
	public static string IconAttSpriteName(Att _type)
	{
		switch(_type)
		{
			case Att.FIRE:	return "CommonIcon_00";
			case Att.WATER:	return "CommonIcon_02";
			case Att.WOOD:	return "CommonIcon_01";
			case Att.LIGHT:	return "CommonIcon_03";
			case Att.DARK:	return "CommonIcon_04";
		}
		// An attribute outside the listed cases gives an empty sprite name.
		return string.Empty;
	}

	public void SetImageIcon()
	{
		// Needs data to be set. After SetUnitTable it is null.
		SetImageIcon(data.tableID);
	}
	
	//RoundBox_sprite unitcardimg는 겹쳐있지만 밑에 그림이 RoundBox_sprite임
	public void SetImageIcon(int nTableID)
	{
		//유닛 아이디를 불러와서 리소스에 해당경로에 있는 이미지를 불러들인다.
		imgName = TextData.SmallUnitCardPath(nTableID);

		//이름이 같으면 리턴
		if(this.NameLoadCheck == this.imgName) {return;}
		
		//바꿔주는 것이기때문에 액티비티만 켜주고..
		if(NameLoadCheck != string.Empty)
		{
			// The old card stays hidden until the new image's callback turns it back on.
			this.unitCardImg.gameObject.SetActive(false);
		}
		
		NameLoadCheck = imgName;

		//쓰레드 다운로드하면서 콜백함수로 다운로드가 끝나면 호출
		//이미지 다운로드 완료시(파일로딩완료), 콜백 동작
		ImageManager.instance.loadImage(imgName, imgLoadComdel);
	}
	
	//NewCheck - 새로운 유닛인지 확인
	public void SetNewImage()
	{
		// Every call on a new unit adds another marker object under this icon.
		if(this.data.NewGetFlag == false) {return;}

		//UnitUiManager 에서 스프라이트 오브젝트를 불러옴
		GameObject _obj		= GameObject.Instantiate(UnitUiManager.instance.tkSpritePrefab) as GameObject;
		_obj.GetComponent<tk2dSprite>().SetSprite("CommonIcon_new");
		
		Transform _trans	= _obj.transform;
		_trans.parent		= this.transform;
		_trans.localPosition = new Vector3(0, 48, -10);
		_trans.localScale	= Vector3.one;
	}
	
	//파티 이미지
	public void SetPartyImage()
	{
		if(this.data == null) {return;}
		// Party markers apply only to the player's own units.
		if(this.uiType != UnitItemType.MyUnit) {return;}
		
		UserMain.instance.SetPartyImage( this.data, this.PartyImg, -1 );
	}
	
	public void SetPartyImage(int _partyIndex)
	{
		if(this.data == null) {return;}
		if(this.uiType != UnitItemType.MyUnit) {return;}

		UserMain.instance.SetPartyImage( this.data, this.PartyImg, _partyIndex );
	}

	private void SetActive(bool _flag)
	{
		// activeFlag starts true, so the first call with true changes nothing.
		if(_flag == this.activeFlag) {return;}
		this.activeFlag = _flag;

		AddRefObj.SetActive( _flag );

		unitLevelText.gameObject.SetActive( _flag );
		starNumImg.gameObject.SetActive( _flag );
		attImg.gameObject.SetActive( _flag );
		unitCardImg.gameObject.SetActive( _flag );
		PartyImg.gameObject.SetActive( _flag );
	}

	#region Input
	//덧붙여서 아이콘 컬라이더 추가.
	//UnitEnchantSelectUI.cs - IconCell() 함수
	//해당 유닛의 Size를 정하는 부분 
	public tk2dUIItem AddColider()
	{
		//컬라이더 추가해줌
		BoxCollider _col = this.gameObject.AddComponent<BoxCollider>();
		// The size is 110 by 110 in the icon's local units.
		_col.size = new Vector3(110,110, 1);
		
		// - UI 만들어줌
		tk2dUIItem _item = this.gameObject.AddComponent<tk2dUIItem>();
		return _item;
	}
	
	public void AddColider( System.Action _action )
	{
		// Each call adds another collider and UI item to the object.
		tk2dUIItem _item = this.AddColider();
		_item.OnClick 	+= _action;
	}
	#endregion
	
	//서버로부터 받아온 유닛 이미지의 다운로드가 완료되었을때.
	//imgLoadComdel-- 다운로드 완료시 호출되는 콜백함수
	private void imgLoadComdel(string name)
	{
		//name - unitcardimage 이름
		if(NameLoadCheck != name) {return;}

		//밑의 객체를 활성화
		//RelicCodexUnitListView.cs,RelicChangeSelectUnitListView.cs - DownLoadImage 에서 호출

		//릭릭을 사용하지 않으면 unitCardImg의 기본값이 true가 되지 않아 강제로 켜줌 - 위 set~image에서 false처리
		this.unitCardImg.gameObject.SetActive(true);
		unitCardImg.Create( tk2dSpriteCollectionSize.ForTk2dCamera(), ImageManager.instance.getImage(name), tk2dBaseSprite.Anchor.MiddleCenter , this.transform );
		return; 
	}

	//레벨 업그레이드시
	public void updateUnitLevel( int level )
	{
		//레벨이랑 스코어 중에 레벨 출력해주고 있다
		unitLevelText.text = string.Format(TextData.PopUpText[2], level);
	}
}
