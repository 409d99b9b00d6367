// Downloads images (profile pictures) with WWW one at a time, each into its tk2dSpriteFromTexture; the owner calls Update every frame.
using UnityEngine;
using System.Collections.Generic;

public class TextureDownList
{
	class DownData
	{
		public tk2dSpriteFromTexture sprite;
		public string url;
		public Vector3 scale;
	}

	List<DownData> m_list = new List<DownData>();
	DownData m_now = null;
	WWW m_www = null;

	public void AddData(tk2dSpriteFromTexture _sprite, string _url, Vector3 _scale)
	{
		if (string.IsNullOrEmpty(_url))
			return;
		DownData data = new DownData();
		data.sprite = _sprite;
		data.url = _url;
		data.scale = _scale;
		m_list.Add(data);
	}

	/// <summary>
	/// Drops all queued entries with this URL and stops the one loading now if it has that URL.
	/// </summary>
	public void cancle(string _url)
	{
		m_list.RemoveAll(x => x.url == _url);
		if (m_now != null && m_now.url == _url)
			closeWWW();
	}

	public void Update()
	{
		if (m_www == null)
		{
			if (m_list.Count == 0)
				return;
			// Starting a request takes a frame of its own, and later calls wait for isDone, so
			// requests run one at a time in AddData order.
			m_now = m_list[0];
			m_list.RemoveAt(0);
			m_www = new WWW(m_now.url);
			return;
		}
		if (!m_www.isDone)
			return;
		// On an error, or if the sprite was destroyed meanwhile, nothing is set, but the request
		// still closes so the queue moves on.
		if (m_www.error == null && m_now.sprite != null)
		{
			m_now.sprite.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), m_www.texture, tk2dBaseSprite.Anchor.MiddleCenter, m_now.sprite.transform);
			m_now.sprite.transform.localScale = m_now.scale;
		}
		closeWWW();
	}

	void closeWWW()
	{
		m_www.Dispose();
		m_www = null;
		m_now = null;
	}
}
