/*
 * Keeps a cache of textures read from local PNG files, keyed by name and reference-counted, and
 * loads them one at a time. loadImage creates or reuses an entry and queues it. Update starts
 * checkImage for one queued entry whenever no load is running. checkImage builds the path, waits
 * on WWW, stores the texture or marks the entry failed, and completeImageLoad then fires and
 * clears the entry's callbacks. releaseImage lowers the count and destroys the texture when it
 * reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class ImageManager : MonoBehaviour 
{
	// 다운로드 대상들...
	Dictionary<string, ImageData> dic_image = new Dictionary<string, ImageData>();
	/// <summary>
	/// Entries wait here until Update starts their load; an entry released before its turn is
	/// skipped through its isDestroy flag.
	/// </summary>
	Queue<ImageData> waitQueue = new Queue<ImageData>();
	
	WWW www;
	/// <summary>
	/// True while checkImage runs; Update and isLoadImgage read it, so only one WWW request is in
	/// flight at a time.
	/// </summary>
	bool bLoading = false;
	StringBuilder m_path = new StringBuilder (128);
	/// <summary>
	/// Filled with AddFileManager.FileDownUrl as the folder root and the image name, e.g. name
	/// "icon" gives .../ImageData/icon.png.
	/// </summary>
	string basePath = "file://{0}/ImageData/{1}.png";
	protected bool m_bStarted = false;
	protected bool m_bAwake = false;

	#region member func

	private static ImageManager imgMain = null;
	public static ImageManager instance {
		get {
			if (imgMain == null) {
				// If no scene object has this component, instance stays null and the next access
				// searches again.
				ImageManager main = MonoBehaviour.FindObjectOfType(typeof(ImageManager)) as ImageManager;
				if (main != null) {
					main.Awake();
				}
				imgMain = main;
			}
			return imgMain;
		}
	}
	
	#endregion

	public void OnApplicationQuit ()
	{
		foreach (KeyValuePair<string,ImageData> pair in dic_image) {
			
			ImageData data = dic_image[pair.Key];
			// Each entry is decremented once; entries still referenced afterwards keep their
			// texture, but the dictionary is cleared either way.
			if(--data.m_nRef <= 0)
			{
				dic_image[pair.Key].Release();
			}
		}
		dic_image.Clear();
		imgMain = null;
	}

	void Awake ()
	{
        if (m_bAwake)
            return;

        m_bAwake = true;
		//자신을 넣어준다..
		if (imgMain == null) {
			imgMain = this;
		}
	}


	void Update ()
	{
		// At most one load starts per frame; the F10/F11 debug keys are only checked on frames
		// that start nothing.
		if (waitQueue.Count > 0 && bLoading==false) {
			
			ImageData data = waitQueue.Dequeue();
			if(data.isDestroy == true)
			{
				data = null;
				return;
			}

			StartCoroutine (checkImage (data));

		}
		else if(Input.GetKeyDown(KeyCode.F10))
        {
            Debug.Log("Image Dic Count : " + dic_image.Count);
            Debug.Log("Image waitQueue Count : " + waitQueue.Count);
        }
		else if(Input.GetKeyDown(KeyCode.F11))
		{
			foreach (KeyValuePair<string,ImageData> pair in dic_image) 
				Debug.Log(pair.Value.name + ":" + pair.Value.m_nRef);
		}
	}

	public bool isLoadImgage ()
	{
		if (waitQueue.Count > 0 || bLoading == true) {
			return true;
		}
			
		return false;
	}

	
	public bool containImage (string name)
	{
		if (!dic_image.ContainsKey (name)) {
			return false;
		}
		return (dic_image[name].getTexture () != null);
	}
	
	public Texture getImage (string imgName)
	{
		if (dic_image.ContainsKey (imgName) == false) {
			Debug.Log ("dic_asset Not Contain Data : " + imgName);
			return null;
		}

		return dic_image [imgName].getTexture ();
	}

	public void loadImage (string imgName, loadCompleteDel del)
	{
		if (dic_image.ContainsKey (imgName) == true) {
			dic_image[imgName].m_nRef++;
			// A failed entry is retried: the flag is reset and the entry goes back on the queue
			// with the new callback added.
			if(dic_image[imgName].bFail)
			{
				dic_image[imgName].bFail = false;
				dic_image[imgName].m_comDel += del;
				waitQueue.Enqueue (dic_image[imgName]);
			}
			else if(del != null)
			{
				// While the texture is still loading, the callback waits for completion; otherwise
				// it runs at once.
				if(dic_image[imgName].getTexture() == null)
				{
					dic_image[imgName].m_comDel += del;
				}
				else
				{
					del(imgName);
				}
			}

		}
		else
		{
			ImageData ad = new ImageData (imgName);
			dic_image.Add(imgName,ad);
			ad.m_nRef++;
			ad.m_comDel += del;
			waitQueue.Enqueue (ad);
		}
	}
	
	public bool releaseImage (string name)
	{
		if (string.IsNullOrEmpty(name) == true)
			return false;

		if (dic_image.ContainsKey (name) == true) {
			ImageData data = dic_image[name];
			// At zero the texture is destroyed and the entry removed; a later call with the same
			// name finds nothing and still returns true.
			if( (--data.m_nRef) <= 0)
			{
				dic_image[name].Release();
				dic_image[name] = null;
				dic_image.Remove(name);			
			}
		}
		return true;
	}
	
	IEnumerator checkImage (ImageData data)
	{
		bLoading = true;
		m_path.Remove (0, m_path.Length);
		m_path.AppendFormat (basePath, AddFileManager.FileDownUrl, data.name);
		
		www = new WWW (m_path.ToString ());

		yield return www;
		// A failed entry lets the next loadImage for this name requeue it; its callbacks still
		// pass through completeImageLoad and are cleared there.
		if (www.error != null) {
			if (data != null && data.isDestroy == false) {
				data.bFail = true;
			}
		} else {
			if (data != null && data.isDestroy == false) {
				data.data = www.texture;
				
			} else {
				data = null;
			}
		}
		completeImageLoad (data);
		bLoading = false;
	}	
	void completeImageLoad (ImageData data)
	{	
		if (data != null && data.m_comDel != null) {
			// Callbacks run only when the delegate's Target is non-null, and are dropped
			// afterwards in both cases.
			if(data.m_comDel.Target != null)
			{
				data.m_comDel(data.name);
			}
			data.m_comDel = null;
		}
		
		if (www != null) {
			www.Dispose ();
			www = null;
		}
	}
}


public class ImageData
{
	public string name;
	public Texture data;
	/// <summary>
	/// Count of loadImage calls not yet matched by releaseImage.
	/// </summary>
	public int m_nRef;
	
	public loadCompleteDel m_comDel;
	public bool isDestroy = false;
	public bool bFail = false;

	public ImageData (string _name)
	{
		name = _name;
		data = null;
		m_nRef = 0;
	}
	
	public ImageData (string _name, loadCompleteDel del) : this(_name)
	{
		m_comDel = del;	
	}
	
	public void Release ()
	{
		if (data != null)
			MonoBehaviour.Destroy (data);

		data = null;
		name = null;
		
		m_comDel = null;
		// Lets Update and checkImage skip this entry if it is still queued or loading.
		isDestroy = true;
	}
	
	public Texture getTexture ()
	{
		if (data == null)
			return null;
		
		return data;
	}
	

}
