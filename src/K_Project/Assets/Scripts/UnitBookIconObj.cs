using UnityEngine;
using System.IO;
using static DefineClass;

public class UnitBookIconObj : MonoBehaviour
{
	// 기본 사이즈
	private Vector3						defaultSize;			// 셀렉트 이미지 원래 사이즈
	
	private float						bigSize							= 1.1f;
	private float						smallSize						= 0.9f;
	private float						gapSize;
	private float						aniSpeed						= 0.7f;
	
	private Transform					selectImgTr;
	
	private	UnitBookIconClickDel		del								= null;		// 클릭 델리게이트
	private UnitBookIconClickDel		imgLoadComDel					= null;	
	
	public tk2dSpriteFromTexture		unitBookIconImg					= null;		// Unit Card Texture	- 유닛 이미지
	public tk2dTextMesh					itemLevelText					= null;		// Level 1				- 레벨 (최대 레벨)

	public tk2dSprite					classBackImg					= null;		// charater				- 속성 차이
	public tk2dSprite					unitStarImg						= null;		// star					- 레어도
	public tk2dSprite					unitAttImg						= null;		// water				- 속성
	
	public tk2dSprite					selectImg						= null;		// - 밑에 로테이션 스프라이트[사각형모양]
	public tk2dUIItem					m_ListItemBtn					= null;		// - 전체 유저 선택하는 스프라이트

	public tk2dSprite					maxLevelImg						= null;		// 최대레벨 이미지
	// - UnitSortFilterBookViewController.cs 필터 부분에서 설정해줌
	
	// _OFF 이미지
	public GameObject 					offImg							= null;		// 획득가능 획득불가 확인 이미지
	
	private int 		m_UnitTableID		= 0;										// 유닛테이블 아이디
	
	private string						imgName;										// 이미지 이름
	
	//등급 둘러싸는 이펙트 체크
	private GameObject gradeEffect;
	
	private UnitTableData	m_UnitTableData;									// 유닛테이블 데이터
	
	public bool bPress;
	
	// 유닛테이블 아이디
	public int unitTableID
	{
		get{
			return this.m_UnitTableID;
		}
	}
	
	public UnitTableData unitTableData
	{
		get {
			return this.m_UnitTableData;
		}
	}
	
	// 선택된 바탕 이미지
	public bool bSelect
	{
		get {
			return this.selectImg.gameObject.activeSelf;
		}
	}
	// - 물리엔진 터치시
	void TouchDown()
	{
		this.bPress = true;
	}
		
	// - 물리엔진 터치 끝남
	void TouchUp()
	{
		if(this.bPress)
		{
			ClickUI();
			this.bPress = false;
		}
	}
	
	// 유닛이미지가 없으면 불러옴 - UnitBook 에서 쓰임
	public void set_LoadImg()
	{
		if(imgName == null)
		{
			this.imgName = TextData.SmallUnitCardPath(this.unitTableID);
			ImageManager.instance.loadImage(this.imgName, this.imgLoadComdel);
		}
	}
	
	// - UnitSortFilterBookViewController.cs 필터 부분에서 받아옴
	public void set_UnitBookIconObj(int _unitTableID, UnitBookIconClickDel _del, UnitBookIconClickDel _imgLoadComDel)
	{
		del					= _del;
		imgLoadComDel		= _imgLoadComDel;
		
		//  파라미터 받아옴
		this.m_UnitTableID				= _unitTableID;
		this.m_UnitTableData			= null;

		// 이미지 초기화
		if(this.imgName != null)
		{
			ImageManager.instance.releaseImage(this.imgName);
			this.imgName = null;
		}

		// 등급 사라짐
		if(this.gradeEffect != null)
			GameObject.Destroy(gradeEffect);
		
		// 유닛아이디가 0이면 없으니 종료
		if(this.unitTableID == 0) {return;}
		
		// 유닛아이디에서 유닛테이블 데이터를 받아옴
		this.m_UnitTableData	= TableDataManager.instance.get_UnitTableData(this.unitTableID);
		
		// 속성을 체크
		switch(m_UnitTableData.unitAtt)
		{
		case Att.FIRE:	this.unitAttImg.SetSprite("CommonIcon_00");			break;
		case Att.WATER:	this.unitAttImg.SetSprite("CommonIcon_02");         break;
		case Att.WOOD:	this.unitAttImg.SetSprite("CommonIcon_01");         break;
		case Att.LIGHT:	this.unitAttImg.SetSprite("CommonIcon_03");         break;
		case Att.DARK:	this.unitAttImg.SetSprite("CommonIcon_04");         break;
		}

		//레어도 체크
		unitStarImg.SetSprite("CommonIcon_"+(15+this.unitTableData.starNum));
		// 레벨 체크
		itemLevelText.text = "L"+ TableDataManager.instance.get_UnitStarData((int)unitTableData.starNum).maxLevel;
		
		//획득 가능 체크
		int CheckFlag = UserMain.instance.GetUnitHaveFlag(unitTableID);
		if( CheckFlag == 0 )
		{
			offImg.SetActive(true);
			this.maxLevelImg.gameObject.SetActive(false);
		}else if( CheckFlag == 1 )
		{
			offImg.SetActive(false);
			this.maxLevelImg.gameObject.SetActive(false);
		}else if( CheckFlag == 2 )
		{
			offImg.SetActive(false);
			this.maxLevelImg.gameObject.SetActive(true);
		}

		// 유닛등급에 따른 배경(solid필드)
		gradeEffect = EffectManager.instance.make_UnitGradeEffect ( this.classBackImg.transform , unitTableData.starNum, unitTableData.unitAtt );
	}
	
	// 시작
	void Start()
	{
		this.m_ListItemBtn.OnDown 		+= this.TouchDown; 		// 터치시
		this.m_ListItemBtn.OnRelease 	+= this.TouchUp;		// 터치 끝

		this.defaultSize 	= this.selectImg.transform.localScale;
		this.selectImgTr	= this.selectImg.transform;				// 셀렉트
		gapSize				= bigSize - smallSize;					// 1.1 - 0.9 = 0.2f
	}

	void imgLoadComdel(string name)
	{
		if(unitBookIconImg != null)
		this.unitBookIconImg.Create( tk2dSpriteCollectionSize.ForTk2dCamera(), ImageManager.instance.getImage(name), tk2dBaseSprite.Anchor.MiddleCenter , this.transform );

		this.imgLoadComDel(this);
	}
	public void OnDestroy()
	{
		Release();
	}
	
	public void Release()
	{
		if(imgName != null)
		{
			if(ImageManager.instance != null)
			{
				ImageManager.instance.releaseImage(imgName);
			}
			
			if(unitBookIconImg != null)
			{
				unitBookIconImg.Clear();
			}
			this.imgName = null;
		}

		//gradeEffect 오브젝트 파괴
		if(gradeEffect != null)
			GameObject.Destroy(gradeEffect);
	}


	//유저 선택 스프라이트
	public void set_SelectImg( bool _bSelect )
	{
		this.selectImg.gameObject.SetActive( _bSelect );	// UnitSortFilterBookViewController.cs
	}

	// 클릭시 - UnitSortFilterBookViewController.cs 필터 부분 - 어떤 버튼을 선택했는지 확인
	void ClickUI()
	{
		//del 이 비어있지 않다면
		if (this.del != null)
		{
			// 인덱스를 리턴
			this.del(this);
		}
	}

	void Update () {
		if(bSelect){
			float size = smallSize + Mathf.PingPong(Time.time * aniSpeed, gapSize);
			selectImgTr.localScale = size*defaultSize;
		}
	}
}
