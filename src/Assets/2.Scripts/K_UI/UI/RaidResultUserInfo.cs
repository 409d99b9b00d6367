/*
 * Name tag above a raid reward card, showing a user's nickname and unit icon. SetData hides the
 * tag for null and skips work when called again with the same user. The icon object is created on
 * first need and reused.
 */
using UnityEngine;

public class RaidResultUserInfo : MonoBehaviour
{
    public GameObject UnitInfoPrefab;
    public Transform UnitParent;
    public TextMesh NickName_Text;

    private UnitIconObj UnitIcon;

    private RaidUserData data;

    private bool FirstSetFlag;

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetData(RaidUserData _data)
    {
        if (data == _data)
        {
            // FirstSetFlag makes the first call run even when null matches the initial null field.
            if (FirstSetFlag)
            {
                return;
            }
        }
        data = _data;
        FirstSetFlag = true;
        gameObject.SetActive(_data != null);

        if (_data == null)
        {
            return;
        }

        if (UnitIcon == null)
        {
            UnitIcon = ObjectLib.CreateObj(UnitInfoPrefab, UnitParent).GetComponent<UnitIconObj>();
        }

        NickName_Text.text = _data.NickName;
        UnitIcon.SetUnit(_data.unit);
    }
}
