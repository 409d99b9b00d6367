// Stand-in for the Unity engine: WWW (real HTTP GET/POST done at once, file:// read from disk), WWWForm and AssetBundle (its main asset is the view of its name under Resources, else a blank).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's WWW, WWWForm and AssetBundle classes, and runs each request to completion
	/// inside the WWW constructor.
	/// </summary>
	public class WWWForm
	{
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result; } }
	}
	public class AssetBundle : Object
	{
		public Object mainAsset { get { return Resources.Load(name, typeof(GameObject)); } }
		public Object[] LoadAll() { return new[] { mainAsset }; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// Always true in this stub because the constructor blocks until the request ends, whereas
		/// Unity's WWW completes asynchronously and reports false until then.
		/// </summary>
		public bool isDone { get { return true; } }
		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://")) { bytes = File.ReadAllBytes(url.Substring(7)); return; }
				var content = form == null ? null : new ByteArrayContent(form.data);
				content?.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				using (HttpResponseMessage r = content == null ? client.GetAsync(url).Result : client.PostAsync(url, content).Result)
				{
					bytes = r.Content.ReadAsByteArrayAsync().Result;
					if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { error = (e.InnerException ?? e).Message; }
		}
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get { return new Texture2D { name = Path.GetFileNameWithoutExtension(url) }; } }
		public AssetBundle assetBundle { get { return error == null ? new AssetBundle { name = Path.GetFileNameWithoutExtension(url) } : null; } }
		public void Dispose() { }
	}
}
