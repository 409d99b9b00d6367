/*
 * Drives the first-run resource download screen and loads text data files. loadMapImageResource
 * registers progress, error and popup callbacks with AddFileManager and starts the download. The
 * popup callback records the download size and may start fetching tip images. After the user
 * confirms, percent() updates the bar and messages as progress arrives, and Update() swaps tip
 * images on a timer. When progress reaches the end, percent() releases the tip-image state and
 * calls the stored completion delegate once. LoadText and LoadLocalText are separate helpers that
 * read text files.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Text;
using System;
using System.Collections.Generic;

public class ResourceManager : MonoBehaviour {
    /// <summary>
    /// Cached scene instance. It is cleared on quit so the getter searches the scene again.
    /// </summary>
    static private ResourceManager resMain = null;
    static public ResourceManager instance
    {
        get {
            // The getter searches the scene only while the cache is null. If no ResourceManager
            // exists, it returns null.
            if (resMain == null) {
                resMain = FindObjectOfType(typeof(ResourceManager)) as ResourceManager;
            }
            return resMain;
        }
    }

    public void OnApplicationQuit()
    {
        resMain = null;
        loadingUI.SetActive(false);
    }

    /// <summary>
    /// Hides the loading UI and clears the tip sprite. The download flow does not call this, so the
    /// caller must call it once loading has finished.
    /// </summary>
    public void loadComplete()
    {
        loadingUI.SetActive(false);
        m_loadingBack.Clear();
        m_loadingBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Completion callback stored by loadMapImageResource. It is called with null and then cleared,
    /// so it runs at most once for each load.
    /// </summary>
    private loadCompleteDel m_comDel;
    public GameObject loadingUI;
    public TextMesh m_loadingText;
    public TextMesh m_loadingPercentText;

    private bool m_bInit;

    /// <summary>
    /// Set only after the user confirms a download of at least 3000. It gates the tip-image timer
    /// in Update.
    /// </summary>
    bool m_bShowLoadingBack = false;
    Texture m_nextTexture;

    int m_nLoadingImgNum = 0;
    bool m_bNextTextureOn = false;

    /// <summary>
    /// Seconds left until the next tip image may replace the current one. It starts at 0, so the
    /// first loaded image shows as soon as the loading back is enabled.
    /// </summary>
    float m_nTipTime;

    /// <summary>
    /// m_bInit guards against repeat calls, but the method does no other setup.
    /// </summary>
    private void init()
    {
        if (m_bInit) {
            return;
        }
        m_bInit = true;       
    }

    StringBuilder m_sPercentText = new StringBuilder(64);
    public void loadMapImageResource(loadCompleteDel del)
    {
        init();
        m_comDel = del;

        // Callbacks must be registered before StartFileDown, because the download reports progress
        // and the start popup through them.
        AddFileManager.GetInstance().SetDownLoadPer(new AddFileManager.DownPerReturn(percent), new AddFileManager.DownLoadErr(DownErr));
        AddFileManager.GetInstance().SetDownPopup(new AddFileManager.DownLoadPopup(PopupDownLoadStart));
        AddFileManager.GetInstance().StartFileDown();
	}

    private void Update()
    {
        if (m_bShowLoadingBack)
        {
            m_nTipTime -= Time.deltaTime;

            // A new image is shown only once its texture has finished loading, so a slow fetch
            // keeps the old image on screen past 10 seconds.
            if (m_nTipTime <= 0 && m_bNextTextureOn)
            {
                setBackTexture();
            }
        }
    }

    /// <summary>
    /// Progress callback. value is the fraction done, and now/max are file counts. A negative value
    /// signals an error and is only logged here.
    /// </summary>
    void percent(float value, int now, int max)
    {
        // The UI is shown on the first in-progress report while it is still hidden. Small
        // downloads (below BigFileSize) show only the last loading message for the whole run.
        if (now <= max && value > 0.0f && value < 1.0f && loadingUI.activeSelf == false)
        {
            loadingUI.SetActive(true);
            if (loadingByte < BigFileSize)
            {
                m_loadingText.text = TextData.loadingMent[TextData.loadingMent.Count - 1];
            }
            m_nUIMentArrayIdx = 0;
        }
        // Completion needs both the file count and the fraction at their ends. The tip-image state
        // is released before the delegate runs.
        if (now >= max && value >= 1.0f)
		{
            releaseBackImage();

			if (m_comDel != null)
                m_comDel(null);

            m_comDel = null;
		}
        else if (value < 0)
        {
            Debug.LogError("파일 다운 에러 팝업 발생");
        }
		else
		{
            // For large downloads the message advances about every max/Count file changes.
            // Example: max=40 with 8 messages gives an interval of 5. Because the interval starts
            // at 0, the first change of now moves straight to message 1.
            if (loadingByte >= BigFileSize)
            {
                if (m_nUIMentIndex != now)
                {
                    m_nUIMentIndex = now;

                    if (--m_nUIMentInterval <= 0)
                    {
                        m_nUIMentInterval = max / TextData.loadingMent.Count;

                        // Keeps the interval at least 1 when there are more messages than files,
                        // so the text can still advance.
                        if (m_nUIMentInterval < 1) m_nUIMentInterval = 1;

                        // Once past the end of the message list, the last message stays on screen.
                        if (++m_nUIMentArrayIdx < TextData.loadingMent.Count)
                        {
                            m_loadingText.text = TextData.loadingMent[m_nUIMentArrayIdx];
                        }
                        else
                        {
                            m_loadingText.text = TextData.loadingMent[TextData.loadingMent.Count - 1];
                        }
                    }
                }
            }

            DownLoadingBar.Value = value;
			// The StringBuilder is reused and cleared on every report, so no new string is built
			// per frame. The third format argument is the percentage truncated to a whole number,
			// e.g. 0.456 becomes 45.
			m_sPercentText.Remove(0, m_sPercentText.Length);
			m_sPercentText.AppendFormat(TextData.loadingPercent, now, max, System.Convert.ToUInt32(value * 100f));
			m_loadingPercentText.text = m_sPercentText.ToString();
		}
    }

    void DownErr()
    {
        PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[14], TextData.ZeroText, TextData.GlovalText[61]));
    }

    /// <summary>
    /// Called before the download begins, with its size. The size decides whether tip images are
    /// fetched and which message mode percent() uses.
    /// </summary>
    void PopupDownLoadStart(int _bytelen)
    {
        string popupMsg = "설치 후 최초 1회만\n리소스 파일을 다운로드 합니다.\n통신비 절감을 위해 WIFI활용을 권장 합니다.";

        if (GameData.LocaleCode == LOCALCODE.GALDAVIA)
        {
            popupMsg = "請先下載新資源文件，\n下載完畢將自動更新。\n建議利用WIFI以降低通信成本。";
        }

        loadingByte = _bytelen;
        // Tip images are prefetched at once for downloads of 3000 or more, but they appear only
        // after the user confirms.
        if (loadingByte >= 3000)
        {
            m_nLoadingImgNum = 0;
            StartCoroutine(loadLoadingBackTexture());
        }

        PopUpManager.instance.addPopDialog(PopUpUI.Normal, new PopupData(PopupType.Notice, string.Empty, popupMsg, new PopupResultDelegate(ReulstPopupDownLoadStart)));
    }

    /// <summary>
    /// Runs when the notice popup closes, whatever the result. It hides the title UI and starts the
    /// actual file download.
    /// </summary>
    void ReulstPopupDownLoadStart(PopResult _result, object _param)
    {
        // 타이틀 UI 비활성화
        TitleUIControl.instance.botUI.SetActive(false);

        AddFileManager.GetInstance().FileDownStart();

        if (loadingByte >= 3000)
        {
            m_bShowLoadingBack = true;
        }
    }

    /// <summary>
    /// Format path for LoadText: KR locale versus every other locale, and release versus
    /// development data folders. {0} is replaced by the file name.
    /// </summary>
    string basePath
    {
        get
        {
            if (GameData.LocaleCode == LOCALCODE.KR)
            {
                if (GameData.ProductVersion)
                {
                    return Application.persistentDataPath + "/ResData/TextData/{0}.txt";
                }
                else
                {
                    return Application.persistentDataPath + "/ResDataDev/TextData/{0}.txt";
                }
            }
            else
            {
                if (GameData.ProductVersion)
                {
                    return Application.persistentDataPath + "/GALDAVIA/ResData/TextData/{0}.txt";
                }
                else
                {
                    return Application.persistentDataPath + "/GALDAVIA/ResDataDev/TextData/{0}.txt";
                }
            }
        }
    }

    /// <summary>
    /// Reads TextData/&lt;filename&gt; from the bundled Resources. It returns null when the asset
    /// is missing or is not a TextAsset.
    /// </summary>
    public string LoadLocalText(string filename)
    {
        TextAsset text = Resources.Load("TextData/" + filename) as TextAsset;
        if (text != null)
        {
            return text.text;
        }

        return null;
    }

    /// <summary>
    /// 텍스트 Load
    /// </summary>
    public string LoadText(string filePath)
    {
        // m_path is a shared, reused builder, so it is cleared before each format.
        m_path.Remove(0, m_path.Length);
        m_path.AppendFormat(basePath, filePath);

        string text = string.Empty;
        
        try
        {
            StreamReader sr = new StreamReader(m_path.ToString(), Encoding.Default);
            
            string strLine;

            using (sr) {
                // Reads line by line and appends a newline after each line. A non-empty result
                // therefore always ends with a newline, and an empty file gives an empty string.
                while ((strLine = sr.ReadLine()) != null)
                {
                    text += strLine + System.Environment.NewLine;
                }

                sr.Close();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            return null;
        }

        return text;
    }

    private WWW www;
	public tk2dSpriteFromTexture m_loadingBack;

	/// <summary>
	/// Fetches tip image number m_nLoadingImgNum from the file server. The tick count in the query
	/// string makes each request URL unique.
	/// </summary>
	IEnumerator loadLoadingBackTexture()
	{
        m_bNextTextureOn = false;
        m_nextTexture = null;

        www = new WWW(AddFileManager.FileServerUrl + "TIP/" + m_nLoadingImgNum + ".png?" + DateTime.Now.Ticks);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // On success the texture waits in m_nextTexture until Update hands it to
            // setBackTexture.
            m_nextTexture = www.texture;
            m_bNextTextureOn = true;
            DisposeWWW();
        }
        else
        {            
            Debug.Log(www.url + ": " + www.error);
            // On failure it moves to the next index, wrapping at MAX_TIPNUM (0..8), and retries at
            // once. It keeps retrying for as long as requests fail.
            if (++m_nLoadingImgNum >= MAX_TIPNUM)
                m_nLoadingImgNum = 0;
            DisposeWWW();
            StartCoroutine(loadLoadingBackTexture());
        }
		
	}

    void DisposeWWW()
    {
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Shows the loaded texture as a centred sprite, restarts the 10-second timer, and starts
    /// prefetching the next image in the cycle.
    /// </summary>
    void setBackTexture()
    {
        m_loadingBack.gameObject.SetActive(true);
        m_loadingBack.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), m_nextTexture, tk2dBaseSprite.Anchor.MiddleCenter, transform);

        m_nTipTime = 10;

        if (++m_nLoadingImgNum >= MAX_TIPNUM)
            m_nLoadingImgNum = 0;
        
        StartCoroutine(loadLoadingBackTexture());
    }

    /// <summary>
    /// Disposes any request in flight and resets every tip-image field, so Update stops swapping
    /// images.
    /// </summary>
    void releaseBackImage()
    {
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
        if (m_bShowLoadingBack)
        {
            m_nTipTime = 0;
            m_nLoadingImgNum = 0;
            m_nextTexture = null;
            m_bNextTextureOn = false;
            m_bShowLoadingBack = false;
        }
    }

    public tk2dUIProgressBar DownLoadingBar;

    /// <summary>
    /// Number of tip images cycled through. Indexes wrap from 8 back to 0.
    /// </summary>
    int MAX_TIPNUM = 9;

    /// <summary>
    /// Size at or above which percent() rotates loading messages instead of showing only the last
    /// one.
    /// </summary>
    int BigFileSize = 20000;

    /// <summary>
    /// m_nUIMentIndex is the last file count seen, m_nUIMentInterval counts file changes left until
    /// the next message, and m_nUIMentArrayIdx is the message currently shown.
    /// </summary>
    int m_nUIMentIndex = 0;
    int m_nUIMentInterval = 0;
    int m_nUIMentArrayIdx = 0;
    int loadingByte = 0;


    StringBuilder m_path = new StringBuilder(128);
}
