/*
 * A party slot that shows a unit card, or an empty-slot image when given null, and reports taps
 * through a delegate. set_PartyUnit stores the unit, delegate and slot index, refreshes sprites
 * and text, and requests the card image; imgLoadComdel builds the texture sprite when loading
 * ends. A touch down marks a press, and the release then runs ClickUI, which hands the slot index
 * and unit index to the delegate.
 */
using UnityEngine;


public delegate void PartyUnitClickDel(int selectIndex, int unitIndex);
public class PartyUnitListItem : MonoBehaviour
{
    private Transform m_Trans;
    private int m_SelectIndex;

    public tk2dUIItem m_LIstItemBtn;

    public tk2dSprite m_UnitCardBackImg;
    public tk2dSpriteFromTexture m_UnitCardImgTexture;
    public tk2dSprite m_StarImg;
    public tk2dSprite m_LvImg;
    public TextMesh m_InfoText;
    public tk2dSlicedSprite m_InfoBackImg;
    public tk2dSlicedSprite m_NoneUnitImg;
    public GameObject infoObj;

    public tk2dSprite m_ReinforceImg;

    private int m_DamagePerSecond;

    private UnitData unitData { get { return m_UnitData; } }
    private int selectIndex { get { return m_SelectIndex; } }

    private UnitData m_UnitData;
    private PartyUnitClickDel del;
    private string imgName;
    /// <summary>
    /// Table ID of the card image currently requested; 0 means none has been requested yet.
    /// </summary>
    private int m_nUnitTableID;

    private GameObject RareEffect;

    public bool bPress = false;

    private void Awake()
    {
        m_Trans = transform;
    }

    public void set_PartyUnit(UnitData _unitData, PartyUnitClickDel _del, int _index)
    {
        transform.localScale = Vector3.one;
        m_SelectIndex = _index;
        m_UnitData = _unitData;
        del = _del;

        // A null unit hides the info group, shows the empty-slot image and returns before any
        // sprite or image work.
        infoObj.SetActive(unitData != null);
        m_NoneUnitImg.gameObject.SetActive(unitData == null);
        if (unitData == null)
        {
            if (RareEffect != null)
                GameObject.Destroy(RareEffect);
            RareEffect = null;

                return;
        }

        string s = DefineClass.get_UnitCardBackSpriteName(m_UnitData.unitAtt, m_UnitData.starNum);
        m_UnitCardBackImg.SetSprite(s);

        // The image is loaded only when the table ID changes. On the first request it is just
        // loaded; on a different ID the old image is released before the new one is requested; the
        // same ID reuses what is already loaded.
        if (m_nUnitTableID == 0)
        {
            m_nUnitTableID = m_UnitData.tableID;
            imgName = TextData.UnitCardPath(m_nUnitTableID);
            ImageManager.instance.loadImage(imgName, new loadCompleteDel(imgLoadComdel));
        }
        else if (m_nUnitTableID != m_UnitData.tableID)
        {
            ImageManager.instance.releaseImage(imgName);
            m_nUnitTableID = m_UnitData.tableID;
            imgName = TextData.UnitCardPath(m_nUnitTableID);
            ImageManager.instance.loadImage(imgName, new loadCompleteDel(imgLoadComdel));
        }

        if (m_ReinforceImg != null)
        {
            m_ReinforceImg.gameObject.SetActive(m_UnitData.reinforce > 0);
            if (m_UnitData.reinforce > 0)
            {
                // Reinforce level n selects the sprite "Reinforce_0n", so 3 gives "Reinforce_03".
                m_ReinforceImg.SetSprite("Reinforce_0" + m_UnitData.reinforce);
            }
        }
        m_StarImg.SetSprite("Inven_Star" + m_UnitData.starNum);

        m_LvImg.gameObject.SetActive(true);
        m_InfoText.gameObject.SetActive(true);
        m_InfoText.text = m_UnitData.level.ToString();


    }

    private void imgLoadComdel(string name)
    {
        if (m_UnitCardImgTexture != null)
        {
            // Hides the texture object when the manager returns no image for the name, then builds
            // the sprite under the cached transform.
            m_UnitCardImgTexture.gameObject.SetActive(ImageManager.instance.getImage(name) != null);
            m_UnitCardImgTexture.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), ImageManager.instance.getImage(name), tk2dBaseSprite.Anchor.MiddleCenter, m_Trans);
        }
        else
        {
            Debug.LogError("m_UnitCardImgTexture is Null");
        }

    }

    public void OnDestroy()
    {
        m_UnitCardImgTexture.Clear();
    }

    public void Release()
    {
        ImageManager.instance.releaseImage(imgName);
        if (RareEffect != null)
            GameObject.Destroy(RareEffect);
    }


    private void Start()
    {
        m_LIstItemBtn.OnDown += TouchDown;
        m_LIstItemBtn.OnRelease  += TouchUp;
    }

    private void ClickUI()
    {
        {
            if (m_UnitData == null)
            {
                // An empty slot reports unit index 0, and the delegate stored by set_PartyUnit
                // must already be set.
                del.Invoke(selectIndex,0);
            }
            else
            {
                del.Invoke(selectIndex,m_UnitData.unitIndex);
            }
        }
    }


    private void TouchDown()
    {
        bPress = true;
    }

    private void TouchUp()
    {
        // Clicks on release after a touch down on this item, or whenever the tutorial check is
        // true; bPress is cleared after the click.
        if (bPress || TutoManager.instance.TutoPlayCheck())
        {
            ClickUI();
            bPress = false;
        }
    }

    private void Update()
    {
    }
}
