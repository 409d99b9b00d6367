/*
 * Runs a tutorial dialogue box that types text out one character every 0.05 seconds under a
 * speaker name and a 3D model of that speaker. The DataSetting overloads reset the typing state
 * and choose the speaker. CreateUnit3D swaps the model, either the local Mandarin prefab or a unit
 * loaded through AssetManager, and then moves the layout to match. Update handles clicks: a click
 * while typing reveals the whole text, and a click once TextIndex has reached the text length
 * calls EndDel and advances TutoManager if a tutorial is playing.
 */
using UnityEngine;

public class TutoUi : MonoBehaviour {
    string TextFullData = string.Empty;
    int TextIndex = 0;
    float TextTimer = 0;

    TutoData data;
    private TutoUIendDel EndDel;

    public Transform CharParent;
    public TextMesh NickNameText;
    public Transform TalkArrow;
    public TextLabel TalkText;

    private int SaveTableId = -1;
    private GameObject NowModelObj;

    void Start() {
        // Subscribing in Start needs StoryManager.instance to exist before this component starts.
        SkipButton.OnClick += StoryManager.instance.StoryEnd;
        SkipButton.gameObject.SetActive(false);
    }

    public tk2dUIItem touchItem;

    public GameObject Mandarin_Prefab;
    public Animation Mandarin_Ani;
    Vector3 mandarinPos = Vector3.zero;
    /// <summary>
    /// Restarts the looping idle clip each time the box is re-enabled, whether Mandarin_Ani came
    /// from the inspector or from ManDarinCreate.
    /// </summary>
    void OnEnable() {
        if (Mandarin_Ani != null)
        {
            Mandarin_Ani.cullingType = AnimationCullingType.AlwaysAnimate;

            Mandarin_Ani.wrapMode = WrapMode.Loop;
            Mandarin_Ani.Play("Ui_idle1");
        }
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            if (TextIndex >= TextFullData.Length) {
                if (EndDel != null)
                    EndDel(); 

                if (TutoManager.instance.TutoPlayCheck()) {
                    TutoManager.instance.TutoNext();
                }
            } else {
                TextAllDraw();
            }
        }

        // TextIndex runs one ahead of the characters shown. After TextAllDraw sets it to Length,
        // one more tick shows Substring(0, Length) and pushes TextIndex past the end, which stops
        // typing.
        if (TextIndex > TextFullData.Length)
            return;

        TextTimer += Time.deltaTime;
        // Subtracting 0.05 keeps leftover time. At about 0.0167 s per frame, a character appears
        // roughly every third frame.
        if (TextTimer > 0.05f) {
            TextTimer -= 0.05f;

            string tData = TextFullData.Substring(0, TextIndex++);
            // While a prefix holds an opening "<" but no "</color>", the prefix keeps growing
            // until the closing tag is included, so half-written markup is never assigned.
            if (tData.IndexOf("<") >= 0 && tData.IndexOf("</color>") < 0) {
                while (tData.IndexOf("</color>") < 0 && TextIndex <= TextFullData.Length) {
                    tData = TextFullData.Substring(0, TextIndex++);
                }
            }
            TalkText.text = tData;
        }
    }

    /// <summary>
    /// Returns true only when typing has already run past the end. Otherwise it jumps to the full
    /// text and returns false.
    /// </summary>
    public bool TextAllDraw() {
        if (TextIndex > TextFullData.Length) {
            return true;
        }
        TextIndex = TextFullData.Length;
        TalkText.text = TextFullData;

        return false;
    }

    public void DataSetting(TutoData _data) {
        data = _data;
        TextFullData = data.text;
        TextIndex = 0;
        TextTimer = 0f;

        TalkText.text = string.Empty;

        // In this overload, UnitIndex 1 selects the default speaker (table ID 0). EndDel is left
        // unchanged from earlier calls.
        if (_data.UnitIndex == 1) {
            NickNameText.text = TextData.GlovalText[15];

            CreateUnit3D(0);
        } else {
            UnitTableData unitTableData  = TableDataManager.instance.get_UnitTableData( _data.UnitIndex );
            NickNameText.text = unitTableData.name;
            CreateUnit3D(unitTableData.tableID);
        }
    }

    public void DataSetting(string _text, TutoUIendDel _endDel) {
        DataSetting(0, _text, _endDel);
    }
    
    /// <summary>
    /// Here _Img_no 0 selects the default speaker, and EndDel is replaced.
    /// </summary>
    public void DataSetting(int _Img_no, string _text, TutoUIendDel _endDel) {
        EndDel = _endDel;

        TextFullData = _text;
        TextIndex = 0;
        TextTimer = 0f;

        TalkText.text = string.Empty;

        if (_Img_no == 0) {
            NickNameText.text = TextData.GlovalText[15];
            CreateUnit3D(0);
        } else {
            UnitTableData unitTableData = TableDataManager.instance.get_UnitTableData(_Img_no);
            NickNameText.text = unitTableData.name;
            CreateUnit3D(unitTableData.tableID);
        }
    }

    private void CreateUnit3D(int _tableID) {
        // Consecutive lines from the same speaker keep the current model. SaveTableId starts at
        // -1, so the first call always builds one.
        if (SaveTableId == _tableID)
            return;

        SaveTableId = _tableID;

        if (NowModelObj != null) {
            Destroy(NowModelObj);
        }

        if (_tableID == 0) {
            ManDarinCreate();
        } else {
            // Loading completes later in LoadComplete, which sets NowModelObj. StoryUiPosition
            // runs at once.
            AssetManager.instance.LoadUnit(_tableID.ToString(), LoadComplete);
        }

        StoryUiPosition(_tableID);
    }

    private void LoadComplete(string _name) {
        GameObject ins = Instantiate(AssetManager.instance.getAssetPrefab(_name)) as GameObject;
        NowModelObj = ins;

        // Disabling the agent keeps it from driving the model's position while the model sits
        // under the UI.
        NavMeshAgent navMeshAgent = ins.GetComponent<NavMeshAgent>();
        navMeshAgent.enabled = false;

        Transform ins_tans = ins.transform;
        Vector3 scale = ins_tans.localScale;

        ins_tans.parent = CharParent;
        ins_tans.localPosition = new Vector3(0f, 0f, -200f);
        // Scale is the prefab's own scale times 20, and the layer change moves the model onto the
        // GUI layer.
        ins_tans.localScale = scale * 20f;
        DefineClass.ChangeLayersRecursively(ins_tans, TextData.GUILayer);
        ins_tans.localEulerAngles = new Vector3(0, 180, 0);

        UnitEventHandler unitEventHandler = ins.GetComponent<UnitEventHandler>();
        unitEventHandler.hpBarTransform.gameObject.SetActive(false);

        Animation ani = ins.GetComponentInChildren<Animation>();

        // Uses Unit_AniName[1] unless the model has a clip named Unit_AniName[13].
        string aniName = TextData.Unit_AniName[1];
        foreach (AnimationState wsa in ani) {
            if (wsa.clip.name.Equals(TextData.Unit_AniName[13])) {
                aniName = TextData.Unit_AniName[13];
            }
        }

        ani.wrapMode = WrapMode.Loop;
        ani.Play(aniName);
    }

    private void ManDarinCreate() {
        GameObject ins = Instantiate(Mandarin_Prefab) as GameObject;
        NowModelObj = ins;

        Transform ins_tans = ins.transform;
        ins_tans.parent = CharParent;

        // Only z is set, so x and y stay zero. The 150 scale is absolute, unlike the relative
        // scale used for loaded units.
        mandarinPos.z = -200f;
        ins_tans.localPosition = mandarinPos;
        ins_tans.localScale = Vector3.one * 150f;
        ins_tans.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));

        Mandarin_Ani = ins.GetComponentInChildren<Animation>();

        Mandarin_Ani.cullingType = AnimationCullingType.AlwaysAnimate;

        Mandarin_Ani.wrapMode = WrapMode.Loop;
        Mandarin_Ani.Play("Ui_idle1");
    }

    /// <summary>
    /// The default speaker (ID 0) and loaded units get mirrored layouts: the name's anchor and x
    /// position and the arrow's x position flip sides.
    /// </summary>
    private void StoryUiPosition(int _tableid) {
        if (_tableid == 0) {
            CharParent.localPosition = new Vector3(213f, 151f, -22f);
            NickNameText.anchor = TextAnchor.MiddleLeft;
            NickNameText.transform.localPosition = new Vector3(-293f, 197f, -502f);
            TalkArrow.localPosition = new Vector3( -215f, 172.5f, -1f );
        } else {
            CharParent.localPosition = new Vector3(442f, 172f, -22f);
            NickNameText.anchor = TextAnchor.MiddleRight;
            NickNameText.transform.localPosition = new Vector3(288f, 197f, -502f);
            TalkArrow.localPosition = new Vector3( 210f, 172.5f, -1f );
        }
    }

    public tk2dUIItem SkipButton;
}
