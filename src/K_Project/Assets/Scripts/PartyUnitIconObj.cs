using UnityEngine;
using System.IO;
using static DefineClass;

public class PartyUnitIconObj : MonoBehaviour
{
	private Transform						m_Trans;					// T.M
	
	public tk2dSpriteFromTexture			m_UnitCardImgTexture	= null;		// Unit Image Texture	- 유닛 이미지
	public tk2dTextMesh						unitLevelText			= null;		// Level 1				- 레벨
	public tk2dSprite						starNumImg				= null;		// star					- 레어도
	public tk2dSprite						classBackImg			= null;		// charater				- 속성
	public tk2dSprite						attImg					= null;		// water					- 속성
	public tk2dSprite						selectImg				= null;		// - 밑에 파티스트라이프
	public GameObject						AddRefObj				= null;		// - 강화수치
	public tk2dTextMesh						AddText					= null;
	public tk2dUIItem						m_ListItemBtn			= null;		// - 전체 유저 선택하는 스프라이트
	public tk2dSprite						lockIcon				= null;

	//등급이 둘러싸는 효과 체크
	private GameObject						gradeEffect; // 유닛등급이 어두워지면서 등급 이펙트

	private UnitData m_UnitData;			// 유닛 정보
	private int m_SelectIndex;				// 위치
	private PartyUnitClickDel del;			// 클릭 델리게이트

	private string							imgName;
	private int m_nUnitTableID = 0;

	Vector3 selectImgOriPos;				// 셀렉트 이미지 원래 위치
	bool bSelectImgAni = false;				// 셀렉트 이미지 애니메이션 조절
	

	public bool bPress;

	void Start()
	{
		this.m_ListItemBtn.OnDown 		+= this.TouchDown;
		this.m_ListItemBtn.OnRelease 	+= this.TouchUp;

		selectImgOriPos = selectImg.transform.localPosition;
	}

	public int selectIndex
	{
		get {
			return this.m_SelectIndex;
		}
	}
	
	public UnitData unitData
	{
		get {
			return this.m_UnitData;
		}
	}
	
	void Awake()
	{
		this.m_Trans = this.transform;
	}
	
	// 선택 이미지 표시
	public void set_SelectImg( bool bSelect )
	{
		this.selectImg.gameObject.SetActive( bSelect );
		bSelectImgAni = bSelect;
	}

	public void set_LockIcon()
	{
		this.lockIcon.gameObject.SetActive( true );

		if(selectIndex>=4)
		{
			this.lockIcon.SetSprite("Hero_Slot_Lv10lock");
		}	
	}

	public void set_PartyUnit( UnitData _unitData, PartyUnitClickDel _del = null, int _index = 0 )
	{
		transform.localScale = Vector3.one; // 크기 초기화
		
		//버튼의 인덱스을 대입
		this.m_SelectIndex 	= _index;			//위치

		//유닛 정보를 대입
		this.m_UnitData 	= _unitData;
		//델리게이트로 대입
		this.del 			= _del;

		//유닛데이터가 없으면 캐릭터백이미지를 끄고
		this.classBackImg.gameObject.SetActive ( unitData != null );

		//등급 이펙트가 있으면 제거
		if(gradeEffect != null)
		{
			GameObject.Destroy(gradeEffect);
		}
	
		//유닛데이터가 없으면 없는거
		if(unitData != null)
		{
			//userd의 속성을 대입
			attImg.SetSprite(get_UnitAttName(unitData.unitAtt) );
			int x = 15 + unitData.table.starNum;
			string str = "CommonIcon_"+x;
			//userd의 레어도를 대입
			starNumImg.SetSprite(str);

			if(0==m_nUnitTableID)
			{
				m_nUnitTableID	= m_UnitData.tableID;
				imgName = TextData.SmallUnitCardPath(m_nUnitTableID);
				ImageManager.instance.loadImage(imgName, imgLoadComdel);
			}
			else if(m_nUnitTableID!=m_UnitData.tableID)
			{
				ImageManager.instance.releaseImage(imgName);
				m_nUnitTableID	= m_UnitData.tableID;
				imgName = TextData.SmallUnitCardPath(m_nUnitTableID);
				ImageManager.instance.loadImage(imgName, imgLoadComdel);
			}

			//userd의 레벨을 대입
			string lv = "L"+ unitData.level;
			unitLevelText.text = lv;
			unitLevelText.Commit();

			AddRefObj.SetActive(unitData.reinforce>0);
			if(unitData.reinforce>0)
			{
				AddText.text = unitData.reinforce.ToString();
			}

			//배경판을 조정
			if(unitData.BreakLimit == 0){
				classBackImg.SetSprite( "Charater_01" );
			}else if(unitData.BreakLimit == 1){
				classBackImg.SetSprite( "Charater_04" ); 
			}else if(unitData.BreakLimit == 2){
				classBackImg.SetSprite( "Charater_05" ); 
			}else if(unitData.BreakLimit == 3){
				classBackImg.SetSprite( "Charater_06" ); 
			}

			gradeEffect = EffectManager.instance.make_UnitGradeEffect ( this.classBackImg.transform , unitData.starNum, unitData.unitAtt );

		}
		else
		{
			AddRefObj.SetActive(false);
		}
	}
	
	// 본래 텍스쳐 이름
	private string get_UnitAttName( Att _att )
	{
		switch( _att )
		{
			case Att.FIRE:		return "CommonIcon_00";
			case Att.WATER:		return "CommonIcon_02";
			case Att.WOOD:		return "CommonIcon_01";
			case Att.LIGHT:		return "CommonIcon_03";
			case Att.DARK:		return "CommonIcon_04";
		}
		
		Debug.LogError("Unknown Unit Att:" + _att);
		return null;
	}

	void imgLoadComdel(string name)
	{
		if(this.m_UnitCardImgTexture!=null)
		{
			this.m_UnitCardImgTexture.gameObject.SetActive(ImageManager.instance.getImage(name)!=null);	
			this.m_UnitCardImgTexture.Create( tk2dSpriteCollectionSize.ForTk2dCamera(), ImageManager.instance.getImage(name), tk2dBaseSprite.Anchor.MiddleCenter , this.m_Trans );
		}
		else
		{
			Debug.LogError("m_UnitCardImgTexture is Null");
		}
	}
	
	public void OnDestroy()
	{
		Release();
	}
	
	public void Release()
	{
		if(imgName != null)
		{
			if(m_UnitCardImgTexture != null)
			{
				m_UnitCardImgTexture.Clear();
			}

			if(ImageManager.instance != null)
			{
				ImageManager.instance.releaseImage(imgName);
			}
			imgName = null;
		}
		// 등급 Effect 오브젝트 파괴
		if(gradeEffect != null)
			GameObject.Destroy(gradeEffect);
	}
	
	//PartyUnitListTabViewController.cs 에서 호출
	public void set_TouchEnable( bool bEnable )
	{
		this.m_ListItemBtn.collider.enabled = bEnable;
	}

	// 클릭시
	void ClickUI()
	{
		// 유닛 데이터가 없으면
		if (this.m_UnitData == null)
		{
			// 델리게이트가 있으면
			if (this.del != null)
			{
				// 있으면 실행 - 유닛인덱스는 슬롯인덱스로 전송(유닛이 없기 때문)
				this.del(this.selectIndex, 0);
			}
		}else if (this.del != null)
		{
			// 있으면 실행
			this.del(this.selectIndex, this.m_UnitData.unitIndex);
		}
	}

	void TouchDown()
	{
		this.bPress = true;
	}
	
	void TouchUp()
	{
		// 택 다운 후 그려 않하고 택업이 됐을때 - 바로택업시 무시
		if(this.bPress || TutoManager.instance.TutoPlayCheck())
		{
			// 택업을 하고 클릭이 된다
			ClickUI();
			this.bPress = false;
		}
	}

	// 파티유닛 선택 가운데 이미지 애니메이션
	void Update(){
		if(bSelectImgAni){
			this.selectImg.transform.localPosition = selectImgOriPos + new Vector3(0f, -Mathf.PingPong(Time.time*30f, 15f), 0f);

		}
	}
}
