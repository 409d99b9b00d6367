/*
 * Shows one raid room slot: a nickname label and a unit model that is loaded asynchronously by
 * asset name. SetData either clears the slot or starts a load and arms a delay timer. The load
 * callback creates the model, places it under UnitParent and shows it at once if the delay has
 * passed. Otherwise Update reveals it when the timer expires, playing a victory clip and then a
 * looping idle clip. AssetName is shared by SetData and the callback so that results from older
 * requests are dropped.
 */
using UnityEngine;

public class RaidRoomListItem : MonoBehaviour
{
    public Transform UnitParent;
    public TextMesh NickName;

    GameObject UnitObject;
    /// <summary>
    /// Seconds left before a loaded model may be shown; zero means it is shown as soon as it loads.
    /// </summary>
    float Timer;
    /// <summary>
    /// Asset id of the unit currently wanted, compared in SetData to skip reloading the same model
    /// and in UnitModelDel to ignore callbacks for earlier requests.
    /// </summary>
    string AssetName = string.Empty;
    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {
        if (Timer > 0)
        {
            Timer -= Time.deltaTime;
            // Clamped to zero so that UnitModelDel, which checks Timer <= 0, shows a model that
            // arrives later right away.
            if (Timer <= 0f)
            {
                Timer = 0f;
                if (UnitObject != null)
                {
                    UnitSetActive(true);
                }
            }
        }
    }

    public void SetData(RaidUserData _data, float _delay)
    {
        if (_data == null)
        {
            NickName.text = string.Empty;
            if (UnitObject != null)
            {
                Object.Destroy(UnitObject);
            }
            AssetName = string.Empty;
            return;
        }

        if (_data.unit != null)
        {
            UnitTableData tData = TableDataManager.instance.get_UnitTableData(_data.unit.tableID);
            // The same asset was already requested, so the existing model and timer are left
            // untouched.
            if (AssetName == tData.assetID.ToString())
                return;
            else
                AssetName = tData.assetID.ToString();
        }
        else
        {
            if (UnitObject != null)
            {
                Object.Destroy(UnitObject);
            }
            AssetName = string.Empty;
            return;
        }
        if (UnitObject != null)
        {
            Object.Destroy(UnitObject);
        }
        // For example, a delay of 0.3 keeps the model hidden for 0.3 s after SetData even if
        // loading finishes sooner.
        Timer = _delay;

        AssetManager.instance.LoadUnit(AssetName, UnitModelDel);
    }

    void UnitSetActive(bool _show)
    {
        if (UnitObject == null)
            return;

        UnitObject.SetActive(_show);
        if (_show)
        {
            Animation UnitAni = UnitObject.GetComponentInChildren<Animation>();
            if (UnitAni != null)
            {
                string WinAni = TextData.Unit_AniName[8];  // 승리동작

                // The victory clip plays once, then idle is queued to loop with a 0.5 s crossfade
                // after it completes.
                UnitAni[WinAni].wrapMode = WrapMode.Once;
                UnitAni.Play(WinAni);

                string idleAni = TextData.Unit_AniName[1];  // idle
                UnitAni[idleAni].wrapMode = WrapMode.Loop;
                UnitAni.CrossFadeQueued(idleAni, 0.5f, QueueMode.CompleteOthers);
            }
        }
    }
    private void UnitModelDel(string _name)
    {
        // A newer SetData changed AssetName while this load was pending, so this result is
        // discarded.
        if (AssetName != _name)
            return;

        Object resPrefab = AssetManager.instance.getAssetPrefab(_name);
        if (resPrefab != null)
        {
            UnitObject = Object.Instantiate(resPrefab) as GameObject;
            NavMeshAgent Agent = UnitObject.GetComponent<NavMeshAgent>();
            Agent.enabled = false;
            Transform ObjTrans = UnitObject.transform;
            float BeforeScale = ObjTrans.localScale.x;
            ObjTrans.parent = UnitParent;
            ObjTrans.localPosition = Vector3.zero;
            ObjTrans.localEulerAngles = new Vector3(0f, 180f, 0f);
            // The prefab's own x scale times 0.08 is applied to all axes, so a prefab at 1.5
            // becomes 0.12.
            ObjTrans.localScale = Vector3.one * (BeforeScale * 0.08f);
            DefineClass.ChangeLayersRecursively(ObjTrans, "TestEffect");
            if (!UserMain.instance.optionData.LowOption)
            {
                SkinnedMeshRenderer Mesh = UnitObject.GetComponentInChildren<SkinnedMeshRenderer>();
                if (Mesh != null)
                {
                    Mesh.quality = SkinQuality.Bone4;
                }
            }
            // While still within the delay the model stays hidden, and Update shows it later.
            UnitSetActive(Timer <= 0);
        }
    }
}
