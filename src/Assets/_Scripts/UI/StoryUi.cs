/*
 * Shows one story dialogue line: DataSetting stores a StoryData and sets the speaker's name and 3D
 * model. Update then types the text out one character every 0.05 seconds, and TextAllDraw finishes
 * the line at once. Taps and the skip button go to StoryManager. Non-zero speaker ids load their
 * model asynchronously through AssetManager, and LoadComplete places it; the asset name is kept so
 * OnDestroy can release it.
 */
using UnityEngine;

public class StoryUi : MonoBehaviour {

	public Transform CharParent;						//캐릭터 부모
	public TextMesh NickNameText;						//닉네임 표시 텍스트
	public Transform TalkArrow;							//대사 화살표

	public TextLabel TalkText;							//대사
	private int TextIndex;								//대사 보여주는 인덱스
	private float TextTimer = 0;						//대사 보여주는 타이머

	private StoryData data;								//현재 데이터
	private GameObject NowModelObj;						//현재 모델 오브젝트
	public tk2dUIItem touchItem;						//대사 넘어주기 터치아이템

	public GameObject Mandarin_Prefab;					//만다린오리징2
	public Animation Mandarin_Ani;						//만다린오리징2 에니메이션

	public tk2dUIItem SkipButton;						//스킵버튼

	//-----------

	private string m_AssetName = null;

	private int SaveTableId = -1; 		//저장되어있던 테이블 아이디

	//-----------

	void Start () {
		touchItem.OnClick += StoryManager.instance.TouchStory;
		SkipButton.OnClick += StoryManager.instance.StoryEnd;
	}
	
	void Update () {
		if (TextIndex > data.Text.Length) {
			//텍스트가 다 보여진 상태
			return;
		}
		
		
		TextTimer += Time.deltaTime;
		if (TextTimer > 0.05f)
		{
			TextTimer-=0.05f;
			// Substring shows TextIndex characters and then increments it, so a 10-character line
			// takes 11 ticks (about 0.55 s) before TextIndex reaches 11 and Update stops.
			TalkText.text = data.Text.Substring(0, TextIndex++);
		}
	}

	//삭제
	void OnDestroy() {
		if (!string.IsNullOrEmpty(m_AssetName)) {
			AssetManager.instance.ReleaseAsset( m_AssetName );
		}
	}

	//텍스트를 바로 다보여 준다 (바로보여주면 true 밑에것들 보여줬으면 false
	public bool TextAllDraw() {
		// Returns true only once Update has shown the whole text. Otherwise TextIndex is set to
		// Length, so the next Update tick shows the text once more and moves past the end, and the
		// following call returns true.
		if (TextIndex > data.Text.Length)
		{
			//텍스트가 다 보여진 상태
			return true;
		}
		TextIndex = data.Text.Length;
		TalkText.text = data.Text;
		return false;
	}

	//데이터 세팅
	public void DataSetting(StoryData _data) {
		data = _data;
		// Turns literal backslash-n pairs from table text into real newlines; data refers to the
		// same object, so the change is seen through it as well.
		_data.Text = _data.Text.Replace("\\n", "\n");
		TextIndex = 0;
		TextTimer = 0;
		TalkText.text = string.Empty;
		
		if (_data.Img_no == 0)
		{
			//내캐릭터
			NickNameText.text = TextData.GlovalText[15];
			CreateUnit3D(0);
		}
		else
		{
			UnitTableData unitData = TableDataManager.instance.get_UnitTableData(data.Img_no);
			if (unitData == null)
			{
				// Unknown unit ids fall back to a random id from 673 to 675, since the int
				// overload of Random.Range excludes its upper bound.
				unitData = TableDataManager.instance.get_UnitTableData(UnityEngine.Random.Range(673, 676));
			}

			NickNameText.text = unitData.name;
			CreateUnit3D(unitData.tableID);
		}
	}
	
	//유닛3D만들어짐
	void CreateUnit3D(int _tableID) {
		// Consecutive lines from the same speaker keep the current model and skip both the reload
		// and the repositioning.
		if (SaveTableId == _tableID) {
			return;
		}
		
		SaveTableId = _tableID;
		
		if (NowModelObj != null) {
			Destroy(NowModelObj);
		}
		
		if (_tableID == 0)
		{
			ManDarinCreate();
		} else {
			m_AssetName = TableDataManager.instance.get_UnitTableData (_tableID).assetID.ToString();
			AssetManager.instance.LoadUnit(m_AssetName, new loadCompleteDel(LoadComplete));
		}
		
		StoryUiPosition(_tableID);
	}
	
	//로드 끝났을때
	void LoadComplete(string _name) {
		GameObject obj = Instantiate(AssetManager.instance.getAssetPrefab(_name)) as GameObject;
		NowModelObj = obj;
		// The NavMeshAgent is turned off so the model can be placed freely as a UI child.
		NavMeshAgent temp_navi = obj.GetComponent<NavMeshAgent>();
		temp_navi.enabled=false;
		Transform charTran = obj.transform;
		Vector3 originScale = charTran.localScale;
		charTran.parent = CharParent.transform;
		charTran.localPosition = new Vector3(0,0,-200);
		charTran.localScale = originScale * 20f;
		DefineClass.ChangeLayersRecursively(charTran, TextData.GUILayer);
		
		charTran.localEulerAngles = new Vector3(0, 180f, 0);
		
		
		Animation ani = obj.GetComponentInChildren<Animation>();
		// Plays Unit_AniName[1] in a loop unless the model has a clip named Unit_AniName[13],
		// which is then played instead.
		string playAniName = TextData.Unit_AniName[1];
		foreach (AnimationState temp_ani in ani)
		{
			if (temp_ani.clip.name.Equals (TextData.Unit_AniName [13]))
			{
				playAniName = TextData.Unit_AniName [13];
			}
		}
		ani.wrapMode = WrapMode.Loop;
		ani.Play (playAniName);
	}
	
	//만다린 만들기
	void ManDarinCreate() {
		GameObject obj = Instantiate(Mandarin_Prefab) as GameObject;
		NowModelObj = obj;
		Transform charTran = obj.transform;
		charTran.parent = CharParent;
		charTran.localPosition = new Vector3(0,0,-150);
		charTran.localScale = Vector3.one * 150;
		
		charTran.localEulerAngles = new Vector3(0, 180f, 0);
		
		Mandarin_Ani = obj.GetComponentInChildren<Animation>();
		Mandarin_Ani.wrapMode = WrapMode.Loop;
		Mandarin_Ani.Play("Ui_idle1");
	}

	//만다린 대기모션으로 바꿔줌
	void OnEnable() {
		if (Mandarin_Ani != null)
		{
			Mandarin_Ani.wrapMode = WrapMode.Loop;
			Mandarin_Ani.Play("Ui_idle1");
		}
	}

	//스토리 UI위치 세팅
	void StoryUiPosition(int _tableid) {
		if (_tableid == 0)
		{
			//내유닛
			CharParent.localPosition = new Vector3(213, 151, -22);
			NickNameText.anchor = TextAnchor.LowerLeft;
			NickNameText.transform.localPosition = new Vector3(-215, 197, -502);
			TalkArrow.localPosition = new Vector3(-215, 172.5f, -1);
		} else {
			CharParent.localPosition = new Vector3(442, 172f, -22);
			NickNameText.anchor = TextAnchor.LowerRight;
			NickNameText.transform.localPosition = new Vector3(210, 197, -502);
			TalkArrow.localPosition = new Vector3(210, 172.5f, -1);
		}
	}
}
