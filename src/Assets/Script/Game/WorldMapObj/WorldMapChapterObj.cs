/*
 * Groups one chapter's decorations, connecting line and stage slots, so that opening, recoloring
 * and release reach all of them together.
 */
using UnityEngine;

public class WorldMapChapterObj : MonoBehaviour {
	public ChapterNameBoard chapterNameBoard;
	public WorldMapStageObj[] stageObjArr;
	public ChapterLineObj chapterLineObj;
	public DecoController decoCon;
	void Start () {
	
	}

	public void Release()
	{
		decoCon.Release ();
	}

	void Update () {
	
	}

	public void set_Open(){
		decoCon.set_Open ();
		// Every stage slot's marker must already exist, since each slot forwards to its StageObj.
		chapterLineObj.set_Open ();
		for (int i=0; i<stageObjArr.Length; i++) {
			stageObjArr[i].set_OpenStage();		
		}
	}

	public void set_Color(Color _color){
		decoCon.set_Color (_color);
		chapterLineObj.set_Color (_color);
		for (int i=0; i<stageObjArr.Length; i++) {
			stageObjArr[i].set_ColorStage(_color);		
		}
	}

}
