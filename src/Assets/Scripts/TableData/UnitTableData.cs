/*
 * Holds one unit's static stats, read either from constructor arguments or from a table row. The
 * unit type, design kind and book visibility are derived from bits of the table ID. The eight
 * combat stats are guarded by MemoryCheck: both constructors wrap assignment in MemStop and
 * MemStart, and each guarded getter passes a fresh CheckData to GetCheckSumErrCheck. Skill and AI
 * details are looked up by group ID through TableDataManager on every read. getMaxStar follows the
 * evolution chain, and addSoundData fills sound names from a JSON dictionary.
 */
using System;
using System.Collections.Generic;

/// <summary>
///  몬스터 테이블 데이터.
/// </summary>
public class UnitTableData
{
    /// <summary>
    /// These stay null until addSoundData runs.
    /// </summary>
    public string normalAtkSnd = null, skillSnd = null,dieSnd=null;
    public bool isAtkAni = false, isSkillAni = false;

    private int m_tableID;
    private int m_unitGroubID;

    private int m_nNormalAttackIndex;
    private int m_nSkillIndex;

    private MonAIType m_MonAIType;

    private int m_nStarNum;
    private Att m_UnitAtt;

    private int m_nMoveSpeed;
    private float m_fAttackSpeed;

    private int m_nAttack;
    private int m_nMaxLevelAttack;

    private int m_nHp;
    private int m_nMaxLevelHp;
    private int m_nCritical;

    private int m_nEvolutionIndex;

    private int m_nRange;

    private string m_sName;

    private string m_sUnitText = null;

    private UnitType m_UnitType;

    private int m_assetID;

    private bool m_bBossUnit;

    private bool m_bUnitBookShow;

    /// <summary>
    /// Set only by getMaxStar; it is 0 until that is called.
    /// </summary>
    private int m_nMaxStar;

    private int m_DesignKind;

    private int m_Price;
    private MemoryCheck memcheck = new MemoryCheck();

    public UnitTableData(int _tableID, int _groubID, int _normalAttackID, int _SkillID, MonAIType _monAIType, int _starNum, Att _unitAtt,
        int _moveSpeed, int _attackSpeed, int _minAttack, int _maxAttc, int _minHp, int _maxHp, int _cri, int _evId, int _range, int _assetID, int _price,  string _name)
    {
        // MemStop checks the current values and calls NeMoryCheck(false). MemStart calls
        // NeMoryCheck(true) and stores a new checksum, so stat fields should change only between
        // the two.
        MemStop();

        m_tableID = _tableID;
        m_unitGroubID = _groubID;
        m_nNormalAttackIndex = _normalAttackID;
        m_nSkillIndex = _SkillID;
        m_MonAIType = _monAIType;

        m_nStarNum = _starNum;
        m_UnitAtt = _unitAtt;

        m_nMoveSpeed = _moveSpeed;
        // Attack speed arrives in thousandths, so 1500 becomes 1.5f.
        m_fAttackSpeed = _attackSpeed * 0.001f;

        m_nAttack = _minAttack;
        m_nMaxLevelAttack = _maxAttc;

        m_nHp = _minHp;
        m_nMaxLevelHp = _maxHp;

        m_nCritical = _cri;

        m_nEvolutionIndex = _evId;

        m_nRange = _range;
        m_assetID = _assetID;

        m_Price = _price;
        m_sName = _name;

        // Bits 11 and up of the table ID give the unit type. For example, 4128 >> 11 is 2.
        m_UnitType = (UnitType)(m_tableID >> 11);

        // Removing the type bits leaves the low 11 bits, and dropping the lowest 4 gives the
        // design kind. For 4128, 4128 - 4096 = 32, and 32 >> 4 = 2.
        m_DesignKind = (m_tableID - ((int)m_UnitType << 11)) >> 4;
        // Only type 0 and Material units show in the unit book.
        m_bUnitBookShow = ((int)m_UnitType == 0 || m_UnitType == UnitType.Material) ? true : false;

        // An undefined attribute falls back to FIRE.
        if (m_UnitAtt == Att.UNDEF)
        {
            m_UnitAtt = Att.FIRE;
        }



        MemStart();
    }

    /// <summary>
    /// The row follows the other constructor's argument order. The differences are one extra column
    /// after range and an optional unit text after the name.
    /// </summary>
    public UnitTableData(List<object> values)
    {
        MemStop();

        int nIndex = 0;

        m_tableID = System.Convert.ToInt32(values[nIndex++]);
        m_unitGroubID = System.Convert.ToInt32(values[nIndex++]);
        m_nNormalAttackIndex = System.Convert.ToInt32(values[nIndex++]);
        m_nSkillIndex = System.Convert.ToInt32(values[nIndex++]);
        m_MonAIType = (MonAIType)System.Convert.ToInt32(values[nIndex++]);

        m_nStarNum = System.Convert.ToInt32(values[nIndex++]);
        m_UnitAtt = (Att)System.Convert.ToInt32(values[nIndex++]);

        m_nMoveSpeed = System.Convert.ToInt32(values[nIndex++]);
        m_fAttackSpeed = System.Convert.ToInt32(values[nIndex++]) * 0.001f;

        m_nAttack = System.Convert.ToInt32(values[nIndex++]);
        m_nMaxLevelAttack = System.Convert.ToInt32(values[nIndex++]);

        m_nHp = System.Convert.ToInt32(values[nIndex++]);
        m_nMaxLevelHp = System.Convert.ToInt32(values[nIndex++]);

        m_nCritical = System.Convert.ToInt32(values[nIndex++]);

        m_nEvolutionIndex = System.Convert.ToInt32(values[nIndex++]);

        m_nRange = System.Convert.ToInt32(values[nIndex++]);
        // The column after range is skipped.
        nIndex++;
        m_assetID = System.Convert.ToInt32(values[nIndex++]);

        m_Price = System.Convert.ToInt32(values[nIndex++]);
        m_sName = System.Convert.ToString(values[nIndex++]);

        // Unit text is read only if the row has a column after the name; otherwise it stays null.
        if (nIndex < values.Count)
        {
            m_sUnitText = System.Convert.ToString(values[nIndex++]);
        }

        m_UnitType = (UnitType)(m_tableID >> 11);
        m_DesignKind = (m_tableID - ((int)m_UnitType << 11)) >> 4;
        m_bUnitBookShow = ((int)m_UnitType == 0 || m_UnitType == UnitType.Material) ? true : false;

        if (m_UnitAtt == Att.UNDEF)
        {
            m_UnitAtt = Att.FIRE;
        }


        MemStart();
    }

    #region PROPERTIES

    public int tableID { get { return m_tableID; } }
    public int assetID { get { return m_assetID; } }
    public int groubID { get { return m_unitGroubID; } }
    public string name { get { return m_sName; } }
    public int starNum { get { return m_nStarNum; } }

    public int maxStar { get { return m_nMaxStar; } }

    public Att unitAtt { get { return m_UnitAtt; } }
    public int skillIndex { get { return m_nSkillIndex; } }

    public int DesignKind { get { return m_DesignKind; } }
    public int UnitPrice { get { return m_Price; } }

    /// <summary>
    /// Each guarded getter recomputes CheckData and passes it to GetCheckSumErrCheck before
    /// returning the stored value.
    /// </summary>
    public int moveSpeed
    {
        get
        {
            memcheck.GetCheckSumErrCheck(CheckData());
            return m_nMoveSpeed;
        }
    }

    public float attackSpeed
    {
        get
        {
            memcheck.GetCheckSumErrCheck(CheckData());
            return m_fAttackSpeed;
        }
    }

    public int attack
    {
        get
        {
            memcheck.GetCheckSumErrCheck(CheckData());
            return m_nAttack;
        }
    }

    public int maxLevelAttack
    {
        get
        {
            memcheck.GetCheckSumErrCheck(CheckData());
            return m_nMaxLevelAttack;
        }
    }

    public int hp
    {
        get
        {
            memcheck.GetCheckSumErrCheck(CheckData());
            return m_nHp;
        }
    }

    public int maxLevelHp
    {
        get
        {
            memcheck.GetCheckSumErrCheck(CheckData());
            return m_nMaxLevelHp;
        }
    }

    public int range
    {
        get
        {
            memcheck.GetCheckSumErrCheck(CheckData());
            return m_nRange;
        }
    }

    public int cri
    {
        get
        {
            memcheck.GetCheckSumErrCheck(CheckData());
            return m_nCritical;
        }
    }

    public int normalAttackIndex { get { return m_nNormalAttackIndex; } }

    /// <summary>
    /// The AI type has a public setter and is not part of CheckData, so changing it does not affect
    /// the checksum.
    /// </summary>
    public MonAIType monAIType
    {
        get { return m_MonAIType; }
        set { m_MonAIType = value; }
    }

    public UnitType unitType { get { return m_UnitType; } }

    public int evolutionIndex { get { return m_nEvolutionIndex; } }

    public string unitText { get { return m_sUnitText; } }

    /// <summary>
    /// These group properties call TableDataManager.unitGroub on every read; nothing is cached
    /// here.
    /// </summary>
    public SkillCondiTargetType skillCondiTargetType { get { return TableDataManager.instance.unitGroub(this.groubID).skillCondiTargetType; } }
    public SkillCondiType skillCondiType { get { return TableDataManager.instance.unitGroub(this.groubID).skillCondiType; } }
    public int skillCondiValue { get { return TableDataManager.instance.unitGroub(this.groubID).skillCondiValue; } }
    public int rankSkillCondiValue { get { return TableDataManager.instance.unitGroub(this.groubID).rankSkillCondiValue; } }
    public int skillIconIndex { get { return TableDataManager.instance.unitGroub(this.groubID).skillIconIndex; } }
    public UnitAttackType unitAttackType { get { return TableDataManager.instance.unitGroub(this.groubID).unitAttackType; } }
    public HeroAIType heroAIType { get { return TableDataManager.instance.unitGroub(this.groubID).heroAIType; } }

    public bool isUnitBookShow { get { return m_bUnitBookShow; } }

    #endregion

    /// <summary>
    /// Starts from this unit's own table ID and follows evolutionIndex links through
    /// TableDataManager, keeping the star count of the last unit reached. It stops when a lookup
    /// returns null, or at a unit whose evolutionIndex is 0 (that unit's star count is kept), or
    /// after 10 steps. For example, a 3-star unit evolving into a 4-star unit whose index is 0
    /// gives maxStar 4.
    /// </summary>
    public void getMaxStar()
    {
        m_nMaxStar = this.starNum;

        UnitTableData nextUnitTableData = null;
        int nEvId = this.tableID;

        int nloopIndex = 0;
        while (true)
        {
            nextUnitTableData = TableDataManager.instance.get_UnitTableData(nEvId);

            if (nextUnitTableData == null)
                break;

            // 진화 인덱스에 0이 있을경우 아이템으로 진화
            if (nextUnitTableData.evolutionIndex == 0)
            {
                m_nMaxStar = nextUnitTableData.starNum;
                break;
            }

            m_nMaxStar = nextUnitTableData.starNum;
            nEvId = nextUnitTableData.evolutionIndex;

            if (++nloopIndex >= 10)
                break;

        }
    }

    // == < 체크섬 > ==
    private string CheckData()
    {
        // Joins the eight guarded stats into one string, with the float in its default string
        // form. Fields outside this string are not covered by the checksum.
        string sCheckStr = System.Convert.ToString(m_nMoveSpeed) + System.Convert.ToString(m_fAttackSpeed) +
                            System.Convert.ToString(m_nAttack) + System.Convert.ToString(m_nMaxLevelAttack) +
                            System.Convert.ToString(m_nHp) + System.Convert.ToString(m_nMaxLevelHp) + System.Convert.ToString(m_nRange) +
                            System.Convert.ToString(m_nCritical);
        return sCheckStr;
    }
    private void MemStart()
    {
        memcheck.NeMoryCheck(true);
        memcheck.SetCheckSum(CheckData());
    }
    private void MemStop()
    {
        memcheck.GetCheckSumErrCheck(CheckData());
        memcheck.NeMoryCheck(false);
    }
    // == </ 체크섬 > ==

    public string[] m_leaderSkillSnd = new string[3];
    public string[] m_selectSnd = new string[3];
    /// <summary>
    /// Reads sound names by key, and stores a value equal to TextData.ZeroText as null to mean no
    /// sound. The attack and skill animation flags are true when their type value is 0.
    /// </summary>
    public void addSoundData(Dictionary<string, object> data)
    {

        normalAtkSnd = JsonDecode.toString("NormalAtk", data);
        isAtkAni = JsonDecode.toInt("AtkType", data) == 0;
        skillSnd = JsonDecode.toString("Skill", data);
        isSkillAni = JsonDecode.toInt("SkillType", data) == 0;
        dieSnd = JsonDecode.toString("Die", data);
        if (dieSnd.Equals(TextData.ZeroText))
            dieSnd = null;

        // Keys LeaderSkill1 to 3 and Select1 to 3 fill the three slots of each array.
        for (int i = 0; i < m_leaderSkillSnd.Length; i++)
        {
            m_leaderSkillSnd[i] = JsonDecode.toString("LeaderSkill" + (i + 1), data);
            if (m_leaderSkillSnd[i].Equals(TextData.ZeroText))
                m_leaderSkillSnd[i] = null;
            m_selectSnd[i] = JsonDecode.toString("Select" + (i + 1), data);
            if (m_selectSnd[i].Equals(TextData.ZeroText))
                m_selectSnd[i] = null;
        }
    }
    /// <summary>
    /// Both rotating getters below share this index, so reading one advances the other.
    /// </summary>
    private int nSndIndex = 0;
    /// <summary>
    /// The first read returns slot 1 and the next returns slot 2. After that the index resets to a
    /// random 0 or 1, since int Random.Range excludes its max, so later reads step through the
    /// slots in varying order.
    /// </summary>
    public string leaderSkillSnd { get { if (++nSndIndex > 2) nSndIndex = UnityEngine.Random.Range(0, 2); return m_leaderSkillSnd[nSndIndex]; } }
    public string selectSnd { get { if (++nSndIndex > 2) nSndIndex = UnityEngine.Random.Range(0, 2); return m_selectSnd[nSndIndex]; } }


    /// <summary>
    /// Set by setNewUnit; nothing in this class clears it.
    /// </summary>
    public bool isNewUnit;
    public void setNewUnit()
    {
        isNewUnit = true;
    }
}
