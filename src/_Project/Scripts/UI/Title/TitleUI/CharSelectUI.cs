/*
 * A title-screen character picker. Start builds unit data for each starting unit, loads a local
 * asset bundle, instantiates its main asset and takes the ring effects and Animation from it, then
 * wires the three buttons. A choice runs CharAniPlay as a coroutine that deselects the old unit,
 * plays the new one's select and action animations and shows its info panel. PlayCount numbers
 * each choice, so an older sequence stops at its next check once a newer one starts. The bundle is
 * unloaded with its objects on destroy.
 */
using UnityEngine;
using System.Collections;

public class CharSelectUI : MonoBehaviour
{
    public GameObject InfoUi;
    public tk2dSprite UnitName_Sprite;
    public TextMesh UnitName_Text;
    public TextLabel SkillInfo_Text;
    public GameObject SkillIcon_Prefab;
    private SkillIcon skillicon;
    public tk2dUIItem[] unitSelectBtn;
    private GameObject[] HealRingEff;
    private Animation ani;
    private AssetBundle m_assetBundle;
    public bool touchLock = true;

    int PlayCount = 0;
    int SelectUnitIndex = -1;
    UnitData[] partyUnitDataArr = new UnitData[3];
    /// <summary>
    /// Format patterns indexed by AniNameKind, so the enum order must match: with "Fire" they give
    /// "C_Fire", "Fire_Idle", "Fire_Action" and "Fire_C".
    /// </summary>
    string[] AniName = new string[] { "C_{0}", "{0}_Idle", "{0}_Action", "{0}_C" };

    private IEnumerator Start()
    {
        for (int i = 0; i < DefineClass.StartUnitTableID.Length; ++i)
        {
            int _tableID = DefineClass.StartUnitTableID[i];
            // Entry i follows StartUnitTableID[i], so button and key indices 0 to 2 select the
            // same units.
            partyUnitDataArr[i] = new UnitData(_tableID, TableDataManager.instance.get_UnitTableData(_tableID), 1, 1, 0, 0);
        }
        InfoUi.SetActive(false);
        TitleUIControl.instance.botUI.SetActive(false);
        WWW www = new WWW("file://" + AddFileManager.FileDownUrl + "/Charactor1.unity3d");
        yield return www;
        // The buttons are wired only after the download finishes, so taps before then do nothing;
        // they are wired even when loading reports an error.
        unitSelectBtn[0].OnClick += TouchUnitSelect_0;
        unitSelectBtn[1].OnClick += TouchUnitSelect_1;
        unitSelectBtn[2].OnClick += TouchUnitSelect_2;

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
        }
        else
        {
                m_assetBundle = www.assetBundle;

            
                if (m_assetBundle != null)
                {
                    GameObject obj = (GameObject)Instantiate(m_assetBundle.mainAsset as GameObject);
                    if (obj != null)
                    {
                        obj.transform.parent = transform;
                        obj.transform.localPosition = new Vector3(2538.465f, 2060.734f, -58.18649f);

                        PrologueInfo infoData = obj.GetComponent<PrologueInfo>();
                        if (infoData != null)
                        {
                            HealRingEff = infoData.HealRingEff;
                            // All ring effects start hidden; CharAniPlay shows the chosen unit's
                            // ring after its select animation.
                            for (int i = 0; i < HealRingEff.Length; i++) { HealRingEff[i].SetActive(false); }

                            ani = infoData.ani;

                            string _idleName = "C_Idle";
                            ani.Play(_idleName);
                            ani[_idleName].wrapMode = WrapMode.Loop;
                        }
                    }
                }
           

        }
    }

    private void OnDestroy()
    {
        if (m_assetBundle != null)
        {
            // Unload(true) also destroys objects loaded from the bundle.
            m_assetBundle.Unload(true);
            m_assetBundle = null;
        }
    }

    void Update()
    {
        // F1 to F3 take the same path as the buttons; F4 loops the common idle and F5 plays
        // "Tree_C" once.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            ChoiceCharAni(0);
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            ChoiceCharAni(1);
        }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            ChoiceCharAni(2);
        }
        if (Input.GetKeyDown(KeyCode.F4))
        {
            ani.CrossFade("C_Idle");
            ani["C_Idle"].wrapMode = WrapMode.Loop;
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            ani.CrossFade("Tree_C");
            ani["Tree_C"].wrapMode = WrapMode.Once;
        }
    }



    /// <summary>
    /// Valid only after a choice, because SelectUnitIndex stays -1 until CharAniPlay sets it.
    /// </summary>
    public string selectUnitName { get { return partyUnitDataArr[SelectUnitIndex].unitName; } }
    public int selectUnitTableID { get { return partyUnitDataArr[SelectUnitIndex].tableID; } }

    public void InitUI()
    {
        SoundManager.instance.PlayBgm(SoundIndex.BGM_Pvp);
    }

    void ChoiceCharAni(int _index)
    {
        // Picking the current unit does nothing. Otherwise the info panel hides, and PlayCount
        // increments before the coroutine starts, which marks older sequences stale.
        if (_index == SelectUnitIndex)
        {
            return;
        }

        InfoUi.SetActive(false);
        StartCoroutine(CharAniPlay(_index, ++PlayCount));
    }

    void SetUnitInfo()
    {
        switch (SelectUnitIndex)
        {
            case 0:
                UnitName_Sprite.SetSprite("CharacterSelect_00");
                break;
            case 1:
                UnitName_Sprite.SetSprite("CharacterSelect_02");
                break;
            case 2:
                UnitName_Sprite.SetSprite("CharacterSelect_03");
                break;
        }

        // The skill icon is created on first use and reused for later choices.
        if (skillicon == null)
        {
            GameObject clone = (GameObject)Instantiate(SkillIcon_Prefab);
            Transform tf = clone.transform;
            tf.parent = InfoUi.transform;
            tf.localPosition = new Vector3(192, -63, -0.1f);
            skillicon = clone.GetComponent<SkillIcon>();
        }
        skillicon.SetData(partyUnitDataArr[SelectUnitIndex]);

        SkillData skillData = TableDataManager.instance.skillData(partyUnitDataArr[SelectUnitIndex].skillIndex);
        SkillInfo_Text.text = skillData.skillInfo(0);
        UnitName_Text.text = partyUnitDataArr[SelectUnitIndex].unitName;
    }

    IEnumerator CharAniPlay(int _index, int _count)
    {
        string _att = TitleAniName(_index);
        string _aniname = string.Empty;

        // If a unit is already chosen, its deselect plays and its ring hides first; this wait has
        // no PlayCount check.
        if (SelectUnitIndex >= 0)
        {
            _aniname = GetAniName(AniNameKind.DeSelect, TitleAniName(SelectUnitIndex), WrapMode.Once);
            HealRingEff[SelectUnitIndex].SetActive(false);
            yield return new WaitForSeconds(ani[_aniname].length);
        }

        // Set before the select animation, so a quick second choice deselects this unit.
        SelectUnitIndex = _index;

        _aniname = GetAniName(AniNameKind.Select, _att, WrapMode.Once);
        yield return new WaitForSeconds(ani[_aniname].length);
        // A check follows each later wait: if a newer choice has raised PlayCount, this sequence
        // stops without touching the ring or the panel.
        if (_count != PlayCount) yield break;

        HealRingEff[SelectUnitIndex].SetActive(true);

        _aniname = GetAniName(AniNameKind.Action, _att, WrapMode.Once);
        SoundManager.instance.playUnitFxSound(TableDataManager.instance.get_UnitTableData(DefineClass.StartUnitTableID[_index]).selectSnd, 1f);
        yield return new WaitForSeconds(ani[_aniname].length);
        if (_count != PlayCount) yield break;
        InfoUi.SetActive(true);

        SetUnitInfo();

        // Crossfades into the looping idle, and the coroutine ends here.
        _aniname = GetAniName(AniNameKind.Idle, _att, WrapMode.Loop);
    }

    string GetAniName(AniNameKind _kind, string _att, WrapMode _mode)
    {
        string _aniname = string.Format(AniName[(int)_kind], _att);
        ani.CrossFade(_aniname);
        ani[_aniname].wrapMode = _mode;

        return _aniname;
    }

    string TitleAniName(int _index)
    {
        if (_index == 0)
            return "Fire";
        else if (_index == 1)
            return "Water";
        else if (_index == 2)
            return "Tree";

        // Indexes other than 0 to 2 give an empty name.
        return string.Empty;
    }

    enum AniNameKind
    {
        Select, Idle, Action, DeSelect
    }

    void TouchUnitSelect_0()
    {
        ChoiceCharAni(0);
    }

    void TouchUnitSelect_1()
    {
        ChoiceCharAni(1);
    }

    void TouchUnitSelect_2()
    {
        ChoiceCharAni(2);
    }
}
