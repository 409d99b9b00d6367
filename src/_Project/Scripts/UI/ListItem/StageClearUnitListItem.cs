/*
 * A result row for the player or a unit after a stage. setPlayerInfo or setUnitInfo records the
 * level and experience before and after, shows the amount gained and draws the gauge at the
 * starting value. The caller then drives updateExp with a 0 to 1 progress to fill the gauge and
 * step the level, and calls showLvUp to pop the level-up object. m_type, set by the setup call,
 * chooses which table updateExp uses.
 */
using UnityEngine;
using System;


public class StageClearUnitListItem : MonoBehaviour
{
    public enum ItemType
    {
        Player,
        Unit,
        Max
    }
    private ItemType m_type;
    public TextMesh nameText;
    public tk2dUIProgressBar expGauge;
    public TextMesh expText;

    public GameObject playerInfoObj;
    public tk2dTextMesh playerLvText;
    public tk2dSpriteFromTexture playerThumnail;

    public UnitIconObj unitIconObj;

    public UnitData m_pUnitData;

    /// <summary>
    /// The level the gauge is measured against; it starts at the old level and updateExp raises it
    /// as the gauge fills.
    /// </summary>
    int preLevel ;
    int nowLevel;

    int preExp ;
    int nowExp ;
    public GameObject GetExpObj;
    public tk2dTextMesh GetExpText;
    public GameObject lvUpObj;

    private bool isLvUp;
    /// <summary>
    /// Computed once at setup from the old and new levels, so raising preLevel during updateExp
    /// does not change it.
    /// </summary>
    public bool lvUp { get { return isLvUp; } }

    /// <summary>
    /// The cached stat-gain text, built once by playerLvUpInfoText and returned unchanged
    /// afterwards.
    /// </summary>
    string lvUpText = string.Empty;
    
    int uiExp;
    float expValue;

    public void setPlayerInfo()
    {
        m_type = ItemType.Player;
        playerInfoObj.SetActive(true);
        nameText.text = UserMain.instance.playerNickName;
        unitIconObj.gameObject.SetActive(false);

        if (KakaoManager.instance.myThumnail != null)
        {
            playerThumnail.Create(
                tk2dSpriteCollectionSize.ForTk2dCamera(),
                KakaoManager.instance.myThumnail,
                tk2dBaseSprite.Anchor.MiddleCenter,
                transform);
        }


        // setPlayerExp must run first, because it reads the old level and experience before
        // writing the battle results into UserMain.
        setPlayerExp();
        playerLvText.text = preLevel.ToString();
        updateExpGauge(TableDataManager.instance.getUserExpValue(preLevel, preExp));
        setExpLvUpObjData();
    }
    public void setUnitInfo(UnitData pData, bool bLeaderUnit)
    {
        m_type = ItemType.Unit;
        m_pUnitData = pData;
        playerInfoObj.SetActive(false);
        nameText.text = m_pUnitData.unitName;
        unitIconObj.SetUnit(m_pUnitData);
        unitIconObj.PartyImg.gameObject.SetActive(false);
     
        setUnitExp();
        updateExpGauge(m_pUnitData.getExpValue(preLevel, preExp));
        setExpLvUpObjData();
    }


    void setExpLvUpObjData()
    {
        isLvUp = preLevel < nowLevel;

        // Shows the gain, nowExp minus preExp: going from 100 to 160 shows 60. The label then
        // springs up 40 units over 0.9 seconds.
        GetExpText.text = string.Format(TextData.GlovalText[29],(nowExp - preExp));
        lvUpObj.SetActive(false);

        AnimatePosition.Do(
            GetExpObj,
            EZAnimation.ANIM_MODE.FromTo,
            GetExpObj.transform.localPosition,
            GetExpObj.transform.localPosition + new Vector3(0, 40, -4.5f),
            EZAnimation.spring,
            0.9f); 
    }

    void setPlayerExp()
    {
        
        preLevel = UserMain.instance.playerLv;
        preExp = UserMain.instance.playerExp;
        uiExp = preExp;

        // The old values must already be read. After any positive gain is added, playerExp and
        // playerLv are overwritten with the battle result values, so a second call finds no gain.
        int addExp = GameData.battleResultExp - UserMain.instance.playerExp;
       
        if (addExp > 0)
        {
            UserMain.instance.addPlayerExp(addExp);
        }
        UserMain.instance.playerExp = GameData.battleResultExp;
        UserMain.instance.playerLv = GameData.battleResultLv;

        nowLevel = UserMain.instance.playerLv;
        nowExp = UserMain.instance.playerExp;
        playerLvUpInfoText();

       
    }

    void setUnitExp()
    {
        preLevel = m_pUnitData.preLevel;
        preExp = m_pUnitData.preExp;
        uiExp = preExp;

        nowLevel = m_pUnitData.level;
        nowExp = m_pUnitData.exp;
    }

    public void updateExp(float runtime)
    {
        // Mathf.Lerp clamps runtime to 0..1; going from 100 to 200 with runtime 0.5 measures 150.
        uiExp = (int)Mathf.Lerp((float)preExp, (float)nowExp, runtime);

        if(m_type == ItemType.Unit)
        {
            expValue = m_pUnitData.getExpValue(preLevel, uiExp);
            updateExpGauge(expValue);
            // A full gauge raises the shown level by at most one per call, up to the unit's max
            // level, and the next call measures against the new level.
            if (expValue >= 1 && preLevel + 1 <= m_pUnitData.maxLevel)
            {
                preLevel++;
                unitIconObj.updateUnitLevel(preLevel);
            }
        }
        else if (m_type == ItemType.Player)
        {
            expValue = TableDataManager.instance.getUserExpValue(preLevel, uiExp);
            updateExpGauge(expValue);
            // The same step for the player, capped at the table's max user level.
            if (expValue >= 1 && preLevel < TableDataManager.instance.maxUserLevel)
            {
                preLevel++;
                playerLvText.text = preLevel.ToString();
            }
        }   
    }

    void updateExpGauge(float _value)
    {
        expGauge.Value = _value;
        // Percent text from the 0..1 value; Convert.ToInt32 rounds, so 0.456 shows 46.
        expText.text = string.Format(TextData.GlovalText[9], System.Convert.ToInt32(_value * 100));
    }

    public void showLvUp()
    {
        // Plays only when setup found a level gain: the object rises 125 units over 0.7 seconds
        // after a 0.1 second delay while scaling from 0.75 to full size.
        if (isLvUp)
        {
            lvUpObj.SetActive(true);

            AnimatePosition.Do(
                lvUpObj,
            EZAnimation.ANIM_MODE.FromTo,
            lvUpObj.transform.localPosition,
            lvUpObj.transform.localPosition + new Vector3(0, 125, -5),
            EZAnimation.spring,
            0.7f,
            0.1f);

            AnimateScale.Do(
                lvUpObj,
                EZAnimation.ANIM_MODE.FromTo,
                new Vector3(0.75f, 0.75f, 1),
                Vector3.one,
                EZAnimation.spring, 1, 0f);
        }

    }
    
     
    public string playerLvUpInfoText()
    {
        // Runs inside setPlayerExp while preLevel still holds the old level. Each stat that grew
        // between the two level rows adds a line that starts with a newline; max HP going from 100
        // to 120 adds a line for 20.
        if (nowLevel > preLevel)
        {
            if (lvUpText.Equals(string.Empty))
            {
                int UP_MAXHP = TableDataManager.instance.getNowUserLevel(nowLevel).maxHp - TableDataManager.instance.getNowUserLevel(preLevel).maxHp;
                int UP_MAXAP = TableDataManager.instance.getNowUserLevel(nowLevel).maxStamina - TableDataManager.instance.getNowUserLevel(preLevel).maxStamina;
                int UP_FRIENDNUM = TableDataManager.instance.getNowUserLevel(nowLevel).maxFriendNum - TableDataManager.instance.getNowUserLevel(preLevel).maxFriendNum;
                int UP_EQUIPNUM = TableDataManager.instance.getNowUserLevel(nowLevel).maxEquipNum - TableDataManager.instance.getNowUserLevel(preLevel).maxEquipNum;

                if (UP_MAXHP > 0)
                {
                    lvUpText += System.Environment.NewLine;
                    lvUpText += string.Format(TextData.GlovalText[20], UP_MAXHP);
                }

                if (UP_MAXAP > 0)
                {
                    lvUpText += System.Environment.NewLine;
                    lvUpText += string.Format(TextData.GlovalText[21], UP_MAXAP);
                }

                if (UP_FRIENDNUM > 0)
                {
                    lvUpText += System.Environment.NewLine;
                    lvUpText += string.Format(TextData.GlovalText[22], UP_FRIENDNUM);
                }

                if (UP_EQUIPNUM > 0)
                {
                    lvUpText += System.Environment.NewLine;
                    lvUpText += string.Format(TextData.GlovalText[30], UP_EQUIPNUM);
                }
            }
        }

        return lvUpText;
    }

}
