using UnityEngine;


/// <summary>
/// One entry in the stage-level list. setLevelData picks the icon, reward text and clear mark and
/// resets the selection; tapping the button passes this item to the callback.
/// </summary>
public class StageLevelListItem : MonoBehaviour {
	
	public tk2dUIItem Btn_self;
	public tk2dSprite IconSprite;
	public tk2dSprite selectIcon;
	public TextMesh rewardTitleText;
	public tk2dSprite rewardIcon;
	public TextMesh rewardNum;
	public GameObject clearIcon;
	bool m_bSelect = false;
	
	public event System.Action<StageLevelListItem> OnClick;

	// Use this for initialization
	void Start () {
		Btn_self.OnClick += TouchSelfBtn;
		rewardTitleText.text = TextData.GlovalText[67];
	}

	public void setLevelData ( int nLv, bool bClear, System.Action<StageLevelListItem> onClick )
	{
		// Assignment replaces any earlier handler, so only the latest callback is invoked.
		OnClick = onClick;
		// Levels 0, 1 and 2 map to Storymode_02, 03 and 04; level 3 and above use Storymode_19.
		if (nLv < 3) {
			IconSprite.SetSprite ("Storymode_0" + (nLv + 2));
		} else {
			IconSprite.SetSprite ("Storymode_19");	
		}

		//마지막 레벨 보상 정해져 있음.
		rewardNum.text = string.Format( TextData.GlovalText[23], DefineClass.StageLevelClearGoBell[ nLv ]);
	
		clearIcon.SetActive( bClear );
		OnSelect = false;
	}
	
	public bool OnSelect
	{
		get { return m_bSelect; }
		set { m_bSelect = value;
				// The icon is activated only when its state differs from the new value.
				if( selectIcon.gameObject.activeSelf != m_bSelect ) {
					selectIcon.gameObject.SetActive(m_bSelect);
				}
		}
	}

	void TouchSelfBtn () {
		if ( OnClick != null ) {
			OnClick( this );
		}
	}
}
