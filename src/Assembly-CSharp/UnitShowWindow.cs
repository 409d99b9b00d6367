/*
 * Shows one unit in a preview panel: set_UnitData writes the level, name, star and attribute
 * sprites, particle colours and experience gauge, then asks AssetManager to load the unit model.
 * The load callback unitLoadComdel places the model under _parent, picks its idle and action
 * clips, and attaches the reinforce effect. Pressing rotateArea hooks a per-frame drag handler
 * that spins the model. Releasing plays a random action clip and a sound, but only if the drag
 * stayed small. rotateObjAssetName records the loaded asset, so a new set_UnitData call or
 * OnDestroy can release it.
 */
using UnityEngine;

public class UnitShowWindow : MonoBehaviour
{
	public tk2dSlicedSprite attBackImg;
	public tk2dSprite classStarImg;

	public TextMesh levelText;
	public TextMesh nameText;

	public tk2dClippedSprite expGauge;

	private GameObject rotateObj = null;
	private string rotateObjAssetName;

	public Transform _parent;

	private Transform rotateTransParent;
	private Transform rotateTrans;

	private Animation ani;
	/// <summary>
	/// Three action clip names, picked by random index 0 to 2 on release; unitLoadComdel fills each
	/// slot, falling back to the idle clip.
	/// </summary>
	private string[] m_sAniName=new string[3];

	public tk2dUIItem rotateArea;

	private Vector2 touchMovePos;

	/// <summary>
	/// Applied as the model's starting local rotation on every load, and drag rotation then adds to
	/// it.
	/// </summary>
	private Quaternion uiUnitRot = new Quaternion(0.2f, 0, 0, -1);
	private float rotateSpeed = 40.0f;
	private string idleName;

	private int m_nTableID;

	public ParticleSystem[] colorChangeEffects;

	private UnitData m_UnitData;
	public UnitData unitData { get { return m_UnitData; } }
	public GanghwaEffect m_GanghwaEffect;

	/// <summary>
	/// Ensures the press and release handlers are subscribed only once, even though set_UnitData
	/// runs for every unit shown.
	/// </summary>
	private bool m_bAddTouchEvent;
	/// <summary>
	/// Set on press and cleared by any drag frame that turns the model more than 0.5; release plays
	/// an action only while it is still set.
	/// </summary>
	private bool m_bPlayAni;

	//==============================================================================
	private void Start()
	{
	}

	//------------------------------------------------------------------------------
	public void set_ActiveGanghwaEffect(bool bActive)
	{
		if (m_GanghwaEffect != null)
		{
			m_GanghwaEffect.gameObject.SetActive(bActive);
		}
	}

	//==============================================================================
	public void set_GanhwaEffect()
	{
		if (m_GanghwaEffect != null)
		{
			Destroy(m_GanghwaEffect.gameObject);
		}

		GameObject ganghwaObj = EffectManager.instance.make_ReinforceEffect(rotateTrans, this.unitData, rotateTrans.lossyScale.x);

		if (ganghwaObj != null)
		{
			m_GanghwaEffect = ganghwaObj.GetComponent<GanghwaEffect>();
		}
	}

	//==============================================================================
	public void set_UnitData(UnitData _unitData)
	{
		m_UnitData = _unitData;

		// Returns before touching the UI or the model, so the previous unit's model stays on
		// screen.
		if (unitData == null)
		{
			Debug.LogError("UnitInfoWindow UnitData is Null");
			return;
		}

		if (levelText != null)
		{
			levelText.text = string.Format(TextData.PopUpText[44], unitData.level, unitData.maxLevel);
		}
		if (nameText != null)
		{
			nameText.text = unitData.unitName;
		}
		if (classStarImg != null)
		{
			// The star sprite is offset by 15, so a 3-star unit uses "CommonIcon_18".
			int num = 15 + unitData.table.starNum;
			string starImgName = "CommonIcon_" + num.ToString();
			classStarImg.SetSprite(starImgName);
		}
		if (attBackImg != null)
		{
			string attImgName = "Hero_" + ((int)unitData.unitAtt).ToString();
			attBackImg.SetSprite(attImgName);
		}

		Color changeColor = EffectManager.instance.get_EffectAttColor(unitData.unitAtt);

		// colorChangeEffects must be assigned, because unlike the other fields it is used without
		// a null check.
		for (int i = 0; i < colorChangeEffects.Length; i++)
		{
			colorChangeEffects[i].startColor = changeColor;
		}

		if (expGauge != null)
		{
			// The width returned by getExpValue sets how much of the gauge is shown.
			expGauge.ClipRect = new Rect(0, 0, unitData.getExpValue(unitData.exp), 1);
		}
		// The previous model is destroyed and its asset released before the new one loads; the
		// name is null only before the first load.
		if (rotateObjAssetName != null)
		{
			Destroy(rotateObj);
			AssetManager.instance.ReleaseAsset(rotateObjAssetName);
		}

		m_nTableID = unitData.tableID;
		rotateTransParent = _parent;
		rotateObjAssetName = TableDataManager.instance.get_UnitTableData(unitData.tableID).assetID.ToString();

		// Loading calls back into unitLoadComdel with the asset name, which uses rotateTransParent
		// captured just above.
		AssetManager.instance.LoadUnit(rotateObjAssetName, unitLoadComdel);
		addTouchEvent();
	}

	//==============================================================================
	private void OnDestroy()
	{
		// Releases the loaded asset when the window goes away, skipping this when no AssetManager
		// instance exists.
		if (rotateObjAssetName != null && AssetManager.instance != null)
		{
			AssetManager.instance.ReleaseAsset(rotateObjAssetName);
		}
	}

	//==============================================================================
	public void addTouchEvent()
	{
		if (m_bAddTouchEvent == false)
		{
			rotateArea.OnDown += rotateAreaDown;
			rotateArea.OnRelease += rotateAreaUp;
			m_bAddTouchEvent = true;
		}
	}

	//==============================================================================
	private void rotateAreaDown()
	{
		// The start position is the base for the first drag delta; UpdateRotateUnit runs each
		// input update until rotateAreaUp unsubscribes it.
		touchMovePos = rotateArea.Touch.position;
		tk2dUIManager.Instance.OnInputUpdate += UpdateRotateUnit;
		m_bPlayAni = true;
	}

	//==============================================================================
	private void rotateAreaUp()
	{
		tk2dUIManager.Instance.OnInputUpdate -= UpdateRotateUnit;

		if (m_bPlayAni == true && ani != null)
		{
			// The integer Random.Range excludes its maximum, giving slot 0, 1 or 2.
			setAniPlay(Random.Range(0, 3));
			SoundManager.instance.stopFxSound();
			SoundManager.instance.playUnitFxSound(TableDataManager.instance.get_UnitTableData(m_nTableID).selectSnd, 1f);
		}
	}

	//==============================================================================
	private void UpdateRotateUnit()
	{
		if (rotateTrans != null)
		{
			// Horizontal movement since the last frame becomes a turn about the local y axis; for
			// example, a 10 px move toward smaller x at deltaTime 0.016 gives 10 × 0.016 × 40 =
			// 6.4 degrees, which cancels the tap animation. Only turns toward positive y clear the
			// flag.
			touchMovePos = touchMovePos - rotateArea.Touch.position;
			touchMovePos.y = touchMovePos.x * Time.deltaTime * rotateSpeed;
			touchMovePos.x = 0;
			if (touchMovePos.y > 0.5f)
			{
				m_bPlayAni = false;
			}
			rotateTrans.Rotate(touchMovePos);
			// Resets the base so each frame turns the model only by that frame's movement.
			touchMovePos = rotateArea.Touch.position;
		}
	}

	//==============================================================================
	private void setAniPlay(int idx)
	{
		if (ani != null)
		{
			// Once makes the clip end, and Update then cross-fades back to idle.
			ani[m_sAniName[idx]].wrapMode = WrapMode.Once;
			ani.CrossFade(m_sAniName[idx], 0.2f);
		}
	}

	//==============================================================================
	private void unitLoadComdel(string name)
	{
		rotateObj = Instantiate(AssetManager.instance.getAssetPrefab(name)) as GameObject;
		// Four-bone skinning is used only when the low-quality option is off.
		if (UserMain.instance.optionData.LowOption == false)
		{
			SkinnedMeshRenderer tt = rotateObj.GetComponentInChildren<SkinnedMeshRenderer>();

			//UBvert별로 퀄리티를 4로 가져간다.
			tt.quality = SkinQuality.Bone4;
		}

		rotateTrans = rotateObj.transform;
		// Setting parent keeps the world transform, which alters localScale, so the prefab's own
		// local scale is stored here and put back after reparenting.
		Vector3 orgRotateScale = rotateTrans.localScale;

		NavMeshAgent navMeshAgent = rotateObj.GetComponent<NavMeshAgent>();
		// The agent is turned off so it does not move the display model; the prefab must have a
		// NavMeshAgent and a UnitEventHandler.
		navMeshAgent.enabled = false;

		rotateTrans.parent = rotateTransParent;
		rotateTrans.localPosition = Vector3.zero;
		rotateTrans.localScale = orgRotateScale;
		set_GanhwaEffect();
		// Moves the whole model hierarchy to the GUI layer so it renders with the UI.
		DefineClass.ChangeLayersRecursively(rotateTrans, TextData.GUILayer);
		rotateTrans.localRotation = uiUnitRot;

		UnitEventHandler eventHandler = rotateObj.GetComponent<UnitEventHandler>();
		eventHandler.hpHide(true);
		eventHandler.ShadowHide(false);

		ani = rotateObj.GetComponentInChildren<Animation>();
		idleName = TextData.Unit_AniName[1];

		string appearName = TextData.Unit_AniName[1];
		m_sAniName[0] = idleName;
		m_sAniName[1] = idleName;
		m_sAniName[2] = idleName;

		// Uses clip 13 as idle if the model has it, and puts clips 12, 5 and 6 into the three
		// action slots where present.
		foreach (AnimationState state in ani)
		{
			if (state.clip.name.Equals(TextData.Unit_AniName[13]))
			{ //Special
				idleName = TextData.Unit_AniName[13];
			}
			else if (appearName.Equals(TextData.Unit_AniName[1]) && state.clip.name.Equals(TextData.Unit_AniName[8]))
			{ //Walk
				appearName = TextData.Unit_AniName[8];
			}
			else if (state.clip.name.Equals("Appearance2"))
			{
				appearName = "Appearance2";//Appearance2
			}

			if (state.clip.name.Equals(TextData.Unit_AniName[12]))
			{ //NextSkill2
				m_sAniName[0] = TextData.Unit_AniName[12];
			}
			else if (state.clip.name.Equals(TextData.Unit_AniName[5]))
			{ //NormalAttack1
				m_sAniName[1] = TextData.Unit_AniName[5];
			}
			else if (state.clip.name.Equals(TextData.Unit_AniName[6]))
			{ //NormalAttack2
				m_sAniName[2] = TextData.Unit_AniName[6];
			}
		}

		// The idle clip loops until a tap action replaces it.
		ani[idleName].wrapMode = WrapMode.Loop;
		ani.Play(idleName);
	}

	//==============================================================================
	void Update()
	{
		// When a one-shot action ends, nothing is playing, so idle is queued with a cross-fade.
		if (ani != null && !ani.isPlaying)
		{
			ani.wrapMode = WrapMode.Loop;
			ani.CrossFadeQueued(idleName);
		}
	}
}
