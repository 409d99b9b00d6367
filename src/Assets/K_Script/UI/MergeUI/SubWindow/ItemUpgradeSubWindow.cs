using UnityEngine;

public class ItemUpgradeSubWindow : MonoBehaviour {
	
	public tk2dUIItem upgradeBtn;					//뽑기 버튼
	public CurrsorSizeMove BtnAni;					//뽑기버튼 변하는 그림자.

	public GameObject textInfoObj;					//나가는 텍스트 오브젝트.
	public TextLabel textTip;						//나가는 연출텍스트.
	Transform TipTextTrans;							//움직일 트랜스폼

	ItemIconObj upgradeItemIcon;
	ItemIconObj selectMatItemIcon;

	public Transform failImgTr;						//실패했을때 표시할 이미지 부모트랜스폼
	public Transform upgradeItemTr;					//강화할 아이템(메인) 출력이미지 부모 트랜스폼
	public Transform selectMatItemTr;				//강화 재료가될 아이템 출력이미지 부모 트랜스폼
		
	public TextMesh upgradePerText;					//강화 성공 확률
	public TextMesh upgradeGoldText;				//강화 가격
	int m_nUpgradeGold;								//강화 비용
	int m_nUpgradePer;								//강화 성공할 확률

	EquipmentData m_SelectItemData;					//선택된 강화재료 아이템 테이블 데이타
	EquipmentData m_MainItemData;					//강화대상 아이템 테이블 데이타

	public tk2dSprite ArrowSprite;					//화살표 스프라이트.

	//상단 info 움직일 시작점.
	float TextMoveMaxX = 0f;

	public EquipmentData selectMatItemData {
		get { return m_SelectItemData; }
	}

	public EquipmentData mainTargetItemData {
		get { return m_MainItemData; }
	}

	public int upgradeGold {
		get	{ return m_nUpgradeGold; }
	}

	// Use this for initialization
	public void Start () {
		if(GameData.LocaleCode == LOCALCODE.GALDAVIA) {
			textInfoObj.SetActive (false);
		}
		else {
			if(textTip.text == null) {
				textTip.text = TextData.EquipmentText [2];
			}
			TipTextTrans = textTip.transform;
		}
	}
	
	// Update is called once per frame
	public void Update () {
		//대만일때는 다른 연출.
		if(GameData.LocaleCode == LOCALCODE.GALDAVIA) {
			return;
		}
		if(TextMoveMaxX == 0f) {
			//앤트라다 부분의 크기만큼 빼준다.
			TextMoveMaxX -= (textTip.GetWidthSize () + 40f);
		}
		TipTextTrans.localPosition -= new Vector3(50,0,0) * Time.deltaTime;
		
		if(TextMoveMaxX >= TipTextTrans.localPosition.x) {
			TipTextTrans.localPosition = new Vector3(300,0,0);
		}
	}

	public void set_MainItem(EquipmentData _mainItem) {

		if( upgradeItemIcon == null ) {
			GameObject obj = Instantiate( Resources.Load("K_UI/ListItem/ItemIconObj") ) as GameObject;
			obj.transform.parent = upgradeItemTr;
			obj.transform.localPosition = Vector3.zero;
			upgradeItemIcon = obj.GetComponentInChildren<ItemIconObj>();
		}
		
		m_MainItemData = _mainItem;
		upgradeItemIcon.set_EquipmentData( m_MainItemData);		
		
		update_UpgradePrice();
	}

	public void set_UpgradeMatSelect( EquipmentData _matItem )	{

		if( selectMatItemIcon == null ) {
			GameObject obj = Instantiate( Resources.Load("K_UI/ListItem/ItemIconObj") ) as GameObject;
			obj.transform.parent = selectMatItemTr;
			obj.transform.localPosition = Vector3.zero;
			selectMatItemIcon = obj.GetComponentInChildren<ItemIconObj>();
		}

		m_SelectItemData = _matItem;
		selectMatItemIcon.set_EquipmentData( m_SelectItemData );		

		update_UpgradeSuccessPer();
		
		ArrowSprite.SetSprite((m_SelectItemData == null ? "Hero_05" : "CommonIcon_53"));
		BtnAni.SetStop(m_SelectItemData == null);
	}

	
	void update_UpgradePrice() {
		m_nUpgradeGold = 0;

		if( m_MainItemData != null ) {
			m_nUpgradeGold += (m_MainItemData.tableData.sellPrice * (m_MainItemData.RefCnt+1));	
		}

		upgradeGoldText.text = m_nUpgradeGold.ToString();		
	}
	
	void update_UpgradeSuccessPer() {
		m_nUpgradePer	= 0;
		
		if( m_SelectItemData != null )
		{
			int nRefCnt = TableDataManager.instance.get_EquipmentUpgradeDefaultNum( m_MainItemData );

			//강화 @한_재료_강화확률_표.xlsx 파일참조

			//승급 성공률 = 해당아이템강화기본확률 + (승급재료성+1) - (승급 대상 성+1) * 8 + 승급 재료 품질 * 2 + 승급재료 강화 수치 

			m_nUpgradePer += nRefCnt + (m_SelectItemData.starNum - m_MainItemData.starNum) * 800 + (int)m_SelectItemData.grade * 200 + m_SelectItemData.RefCnt * 100;
			Debug.Log ("m_nUpgradePer:"+ m_nUpgradePer);
			m_nUpgradePer /= 100;
			if( m_nUpgradePer < 0 ) {
				m_nUpgradePer = 0;
			}
			else if( m_nUpgradePer > 100 ) {
				m_nUpgradePer = 100;
			}
		}
		
		upgradePerText.text = string.Format( TextData.GlovalText[64], m_nUpgradePer ) ;
	}
	
}
