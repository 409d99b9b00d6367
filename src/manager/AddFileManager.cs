// Resource download from the file server (CDN of the version reply): the list file "FileList.txt" names zip files,
// one a line "name,bytes,version"; each zip whose version is newer than the one saved is fetched with WWW and unpacked
// (SharpZipLib) into FileDownUrl, where the game reads text, images and asset bundles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class AddFileManager : MonoBehaviour
{
	/// <summary>
	/// Progress callback, given the fraction done, the files done and the file count. A value of 1
	/// marks the end: LoadFileList sends (1, 0, 0) when nothing needs fetching, and DownFiles sends
	/// (1, max, max) after the last file.
	/// </summary>
	public delegate void DownPerReturn(float _value, int _now, int _max);
	public delegate void DownLoadErr();
	/// <summary>
	/// Receives the byte total of the files to fetch, summed from the second column of their list
	/// lines.
	/// </summary>
	public delegate void DownLoadPopup(int _byteLength);

	public static string FileServerUrlLive = string.Empty;
	public static string FileServerUrlLiveGALDAVIA = string.Empty;

	public static string FileServerUrl { get { return GameData.LocaleCode == LOCALCODE.KR ? FileServerUrlLive : FileServerUrlLiveGALDAVIA; } }

	// same folders as ResourceManager.LoadText
	public static string FileDownUrl
	{
		get
		{
			string folder = GameData.ProductVersion ? "/ResData" : "/ResDataDev";
			// With the product version and KR this gives persistentDataPath + "/ResData". With a
			// dev build and any other locale it gives persistentDataPath + "/GALDAVIA/ResDataDev".
			return Application.persistentDataPath + (GameData.LocaleCode == LOCALCODE.KR ? folder : "/GALDAVIA" + folder);
		}
	}

	static AddFileManager m_Instance;
	public static AddFileManager GetInstance()
	{
		if (m_Instance == null)
		{
			GameObject obj = new GameObject("AddFileManager");
			// The object survives scene loads, so a download coroutine keeps running across them.
			DontDestroyOnLoad(obj);
			m_Instance = obj.AddComponent<AddFileManager>();
		}
		return m_Instance;
	}

	DownPerReturn m_PerDel;
	DownLoadErr m_ErrDel;
	DownLoadPopup m_PopupDel;
	List<string[]> m_DownList = new List<string[]>();

	public void Init()
	{
		// Stops any list read or download in progress and drops all callbacks, so the Set methods
		// must be called again after Init.
		StopAllCoroutines();
		m_DownList.Clear();
		m_PerDel = null;
		m_ErrDel = null;
		m_PopupDel = null;
	}

	public void SetDownLoadPer(DownPerReturn _per, DownLoadErr _err)
	{
		m_PerDel = _per;
		m_ErrDel = _err;
	}

	public void SetDownPopup(DownLoadPopup _popup) { m_PopupDel = _popup; }

	// reads the list; asks the popup when there is something to fetch, else reports the end at once
	public void StartFileDown() { StartCoroutine(LoadFileList()); }

	// after the popup's answer
	public void FileDownStart() { StartCoroutine(DownFiles()); }

	IEnumerator LoadFileList()
	{
		// The tick count makes each request URL different, so a cached copy of the list is not
		// reused.
		WWW www = new WWW(FileServerUrl + "FileList.txt?" + DateTime.Now.Ticks);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.url + ": " + www.error);
			if (m_ErrDel != null) m_ErrDel();
			yield break;
		}

		m_DownList.Clear();
		int totalBytes = 0;
		foreach (string line in www.text.Split('\n'))
		{
			string[] file = line.Trim().Split(',');
			// Lines with fewer than three fields, such as a trailing empty line, are skipped. A
			// file is also skipped when its saved version is at least the listed one; an unsaved
			// key reads 0. Example: saved 3 and "ui.zip,1200,4" means ui.zip is fetched and 1200
			// bytes are added.
			if (file.Length < 3 || PlayerPrefs.GetInt(VersionKey(file[0])) >= Convert.ToInt32(file[2]))
				continue;
			m_DownList.Add(file);
			totalBytes += Convert.ToInt32(file[1]);
		}
		www.Dispose();

		// When a popup callback is set, the download waits until the caller calls FileDownStart.
		if (m_DownList.Count == 0)
		{
			if (m_PerDel != null) m_PerDel(1.0f, 0, 0);
		}
		else if (m_PopupDel != null)
			m_PopupDel(totalBytes);
		else
			FileDownStart();
	}

	IEnumerator DownFiles()
	{
		int max = m_DownList.Count;
		for (int i = 0; i < max; i++)
		{
			string[] file = m_DownList[i];
			// Progress is sent before each file: with 4 files it reads 0, 0.25, 0.5 and 0.75, then
			// 1 at the end.
			if (m_PerDel != null) m_PerDel((float)i / max, i, max);

			WWW www = new WWW(FileServerUrl + file[0]);
			yield return www;
			// A failure stops the loop. Files already unpacked have kept their saved versions, so
			// a later StartFileDown fetches only the rest.
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log(www.url + ": " + www.error);
				if (m_ErrDel != null) m_ErrDel();
				yield break;
			}
			try
			{
				UnZip(www.bytes, FileDownUrl);
			}
			catch (Exception e)
			{
				Debug.LogError(file[0] + ": " + e);
				if (m_ErrDel != null) m_ErrDel();
				yield break;
			}
			www.Dispose();
			// The version is saved only after its zip has unpacked without an exception.
			PlayerPrefs.SetInt(VersionKey(file[0]), Convert.ToInt32(file[2]));
		}
		m_DownList.Clear();
		if (m_PerDel != null) m_PerDel(1.0f, max, max);
	}

	static string VersionKey(string _name) { return "AddFile_" + _name; }

	static void UnZip(byte[] _zip, string _folder)
	{
		using (ZipInputStream zip = new ZipInputStream(new MemoryStream(_zip)))
		{
			ZipEntry entry;
			while ((entry = zip.GetNextEntry()) != null)
			{
				string path = Path.GetFullPath(Path.Combine(_folder, entry.Name));
				// An entry whose resolved path does not lie inside the target folder, such as
				// "../a.txt", is skipped.
				if (!path.StartsWith(Path.GetFullPath(_folder) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
					continue;
				if (entry.IsDirectory)
				{
					Directory.CreateDirectory(path);
					continue;
				}
				// The parent folder is created here too, since a zip need not list a directory
				// entry before the files in it.
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				// File.Create overwrites a file of the same name left by an older version.
				using (FileStream fs = File.Create(path))
					zip.CopyTo(fs);
			}
		}
	}
}
