using UnityEngine;

public delegate void TutoTextEndDel();

public class TutoTextView : MonoBehaviour {
	
	public TextMesh textMesh;
	public Renderer Textmrender;
	
	public Texture m_BackTexture;
	public tk2dSprite BackImgBox;
	
	public float StateTimer = 0;					//현재 진행시간에 대한 타이머
	public int TextIndex = 0;						//현재 텍스트의 인덱스
	
	public string[] TextList;						//텍스트 데이터
	
	float StartDelay = 0;							//시작 딜레이
	
	TutoTextEndDel TextEndDel;
	
	void Start () {
		tk2dSpriteFromTexture skin = BackImgBox.GetComponent<tk2dSpriteFromTexture>();
        skin.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), m_BackTexture, tk2dBaseSprite.Anchor.LowerLeft, transform);
	}
	
	//업데이트
	void Update () {
		//스타트딜레이 (배경 페이드인 생각하고 넣음
		if (StartDelay > 0) {
			BackImgBox.color = new Color(1,1,1,1-StartDelay);
			StartDelay -= Time.deltaTime;
			if (StartDelay <= 0) {
				//끝났으니 텍스트 보여줌
				textMesh.gameObject.SetActive(true);
			} else {
				return;
			}
		}
		
		//보여주는 업데이트
		if (StateTimer > 0) {
			StateTimer -= Time.deltaTime;
			
			if (StateTimer > 4)
			{
				//처음 1초는 나타나는 시기
				float oppArray = 5-StateTimer;
				Textmrender.material.color = new Color(1,1,1,oppArray);
			} else if (StateTimer < 1){
				//마지막 1초는 사라지는 시기
				float oppArray = StateTimer / 1;
				Textmrender.material.color = new Color(1,1,1,oppArray);
			}
			
			
			if (StateTimer <= 0) {
				StateTimer = 0;
				
				if (++ TextIndex < TextList.Length)
				{
					//다음 텍스트 진행
					NextSetData( TextList[TextIndex] );
				}
				else
				{
					if (TextEndDel != null)
					{
						TextEndDel();
						TextEndDel = null;
					}
					//텍스트가 다보여주고 없어지는 과정
					Destroy(gameObject);
				}
			}
		}
	}
	
	//다음 텍스트로 넘어 갔을때 데이터 세팅
	private void NextSetData(string _text) {
		textMesh.text = _text;
		StateTimer = 5;
	}
	
	//텍스트 보여주세요
	public void DrawTextView(string[] _textData, TutoTextEndDel del) {
		TextList = _textData;
		TextEndDel = del;
		textMesh.text = string.Empty;
		StateTimer = 0;
		TextIndex = 0;
		textMesh.gameObject.SetActive(false);
		StartDelay = 0.1f;			//0.1초 있다가 텍스트가 보여줘~
		
		NextSetData ( TextList[0] );
	}
}
