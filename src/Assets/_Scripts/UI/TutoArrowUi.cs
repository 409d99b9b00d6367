/*
 * Points a bobbing arrow at the current tutorial step's target. A click that passes
 * TutoData.TouchCheck forwards the click to the target's tk2dUIItem and advances TutoManager. If
 * the target is missing for more than 5 seconds, the tutorial ends.
 */
using UnityEngine;

public class TutoArrowUi : MonoBehaviour {
	
	public GameObject ArrowObj;				//화살표오브젝트
	public Transform ArrowImg;					//화살표이미지
	private bool UpDownFlag;
	
	private TutoData data;					//현재 데이터
	
	private float NowFoundTimer = 0;		//현재 찾았던 타이머
	
	void Start () {
		
	}
	
	//업데이트
	void Update () {
		//클릭시 넘긴다.
		if (Input.GetMouseButtonDown(0)) {
			//클릭했는지 체크
			if (data.TouchCheck()) {
				if (data.touchObj != null)
				{
					data.touchObj.GetComponent<tk2dUIItem>().TutoOnClick();
				}
				TutoManager.instance.TutoNext();
			}
		}
		
		//타치될 오브젝트가 이상할때는
		if (data.touchObj == null) {
			NowFoundTimer += Time.deltaTime;
			if (NowFoundTimer > 5)
			{	//5초에 못찾을 시 콜팝업 날리고 튜토리얼 종료
				if (BattleManager.instance != null)
				{
					BattleManager.instance.resumeTime();
				}
				PopUpManager.instance.addAlertPopDialog("튜토리얼이 종료 되었습니다.");
				TutoManager.instance.TutoEnd();
			}
			return;
		}
		NowFoundTimer = 0;
		float mov = Time.deltaTime * 130;
		
		Vector3 newPos = data.touchObj.transform.position + data.TutoPosChange;
		
		// Targets below y 500 get the arrow 10 units above them, flipped 180 degrees; higher
		// targets get it 10 units below. Either way it is pulled forward 100 on z.
		if (newPos.y < 500)
		{
			newPos += new Vector3(0, 10, -100);
			ArrowObj.transform.localEulerAngles = new Vector3(0, 0, 180);
		} else {
			newPos += new Vector3(0, -10, -100);
			ArrowObj.transform.localEulerAngles = new Vector3(0, 0, 0);
		}
		
		ArrowObj.transform.localPosition = newPos;
		
		// The image bobs at 130 units per second, turning down above 0 and back up below -50.
		if (!UpDownFlag)
		{
			ArrowImg.localPosition += new Vector3(0, mov, 0);
			if (ArrowImg.localPosition.y > 0)
			{
				UpDownFlag = true;
			}
		} else {
			ArrowImg.localPosition -= new Vector3(0, mov, 0);
			if (ArrowImg.localPosition.y < -50)
			{
				UpDownFlag = false;
			}
		}
	}
	
	public void DataSetting(TutoData _data) {
		data = _data;
		NowFoundTimer = 0;
	}
}
