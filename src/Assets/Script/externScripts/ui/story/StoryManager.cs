/*
 * Loads story entries from the "Story2" text resource on first demand, grouped by stage number,
 * and plays them one at a time for the selected stage. StoryStart creates the story UI on its
 * first call and marks that stage as started. Each call then passes the next entry to the UI. When
 * entries run out, it destroys the UI, brings the other UI back and sets the battle state to
 * Start. TouchStory advances only once the UI reports its text fully drawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one returned.
	/// </summary>
	static StoryManager m_instance = null;
	public static StoryManager instance{
		get{ return m_instance; }
	}

	public GameObject StoryPrefab;
	StoryUi storyUi;
	Dictionary<int, List<StoryData>> DicStoryData = new Dictionary<int, List<StoryData>>();
	
	// Use this for initialization
	void Awake () {
		m_instance = this;	
	}

	/// <summary>
	/// Position of the next entry in the current stage's list; reset to 0 whenever a new story UI
	/// is created.
	/// </summary>
	int DataIndex;
	/// <summary>
	/// Stages whose story has started; StoryCheck uses it to skip replaying them.
	/// </summary>
	Dictionary<int,bool> ReStoryCheck = new Dictionary<int, bool>();
	
	bool storyTest;
	// Use this for initialization
	void Start () {	
	}
	
	bool DataLoadFlag;
	// Update is called once per frame
	void Update () {
	}

	void FileLoadData(){
		// The flag is set before parsing, so later calls skip loading even if the list came back
		// null.
		if (DataLoadFlag)
						return;
		DataLoadFlag = true;
		List<object> list = TextData.parsingJsonToList (ResourceManager.instance.LoadText ("Story2"), "Story");

		if (list != null) {
			for (int i = 0; i < list.Count; i++) {
					StoryData dataP = new StoryData (list [i]);
					int stagenum = dataP.Stage_no;
					if (!DicStoryData. ContainsKey (stagenum))
									DicStoryData [stagenum] = new List<StoryData> ();
			
					DicStoryData [stagenum].Add (dataP);
			}		
		}
	}
	// 스토리 진행이 있는지 없는지 체크
	public bool StoryStartCheck(){
		FileLoadData();
		return DicStoryData.ContainsKey(GameData.SelectStage);
	}

	public void TouchStory(){
		if( storyUi != null && !storyUi.TextAllDraw() ) {
			return;
		}
		
		StoryStart ();
	}

	public bool StoryCheck(){
		// Example: with currentStage 4, only stages 5 and above that have story entries and have
		// not been started pass.
		return instance.StoryStartCheck() && GameData.SelectStage >= UserMain.instance.currentStage+1 && !ReStoryCheck.ContainsKey(GameData.SelectStage);
	}

	public void StoryStart(){
		int startIndex = GameData.SelectStage;

		// 스토리 스타트 체크에서 메니저에서 데이터를 리턴 없어서 바로 뺏음.
		if( !StoryStartCheck() ) {
			return;
		}

		if( storyUi == null ) {
			ReStoryCheck[startIndex] = true;

			GameObject go = (GameObject)Instantiate( StoryPrefab );
			Transform tf = go.transform;
			DataIndex = 0;
			tf.position = new Vector3(-2000,0,0);
			tf.localScale = Vector3.one;
			
			storyUi = go.GetComponent<StoryUi>();		
		}

		// Reached on the call after the last entry was shown, which ends the story.
		if (DicStoryData [startIndex].Count <= DataIndex) {
			Destroy( storyUi.gameObject );	
			storyUi = null;
			Debug.Log ("Story End !!!! ");
			UIManager.instance.BringIn_UI(false);
			BattleManager.instance.set_BattleState( BattleState.Start );
			return;
		}
		
		// Shows the current entry, then advances DataIndex for the next touch.
		storyUi.DataSetting (DicStoryData [startIndex] [DataIndex++]);
	}

	public void StoryEnd(){
		Release();
		Debug.Log ("Story End !!!! ");
		UIManager.instance.BringIn_UI(false);
		BattleManager.instance.set_BattleState(BattleState.Start);
	}
	
	/// <summary>
	/// May be called with no UI open. DataIndex is left as is; the next UI creation resets it.
	/// </summary>
	public void Release(){
		if( storyUi != null ) Destroy( storyUi.gameObject );
		storyUi = null;
	}
}

public class StoryData {
	public int Stage_no;
	public int Img_no;
	public string Text = string.Empty;
	public StoryData(object _data){
		// Each parsed entry holds its fields under the "@attributes" key.
		Dictionary<string, object> ht = (Dictionary<string, object>)((Dictionary<string, object>)_data)["@attributes"];
        JsonDecode.Decode(ref Stage_no, "Stage_no", ht);
        JsonDecode.Decode(ref Img_no, "Img_no", ht);
        JsonDecode.Decode(ref Text, "Text", ht);
    }
}
