// Stand-in for Unity's WWW and WWWForm (the engine is not available here): real HTTP through one shared HttpClient,
// started at construction, to this machine only; GET, url-encoded POST, multipart POST when the form carries binary data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		internal readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) { files.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType)); }

		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			var m = new MultipartFormDataContent();
			foreach (var f in fields) m.Add(new StringContent(f.Value), f.Key);
			foreach (var f in files)
			{
				var b = new ByteArrayContent(f.data ?? new byte[0]);
				if (f.mime != null) b.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime);
				m.Add(b, f.name, f.file);
			}
			return m;
		}
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] body = new byte[0];
		string failure;
		Texture2D tex;

		public string url { get; private set; }
		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Fetch(form);
		}

		async Task Fetch(WWWForm form)
		{
			try
			{
				// This machine reaches no outside network: only loopback hosts are asked.
				if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !(uri.IsLoopback || uri.Host == "localhost"))
				{
					failure = "Cannot resolve destination host";
					return;
				}
				using (var r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, form.Content()))
				{
					body = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { failure = e.GetBaseException().Message; }
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public int bytesDownloaded { get { return bytes.Length; } }
		/// <summary>
		/// Unlike Unity, where each read of texture makes a new Texture2D, this stub builds one on
		/// the first read and hands back that same one afterwards.
		/// </summary>
		public Texture2D texture { get { return tex ?? (tex = Texture2D.FromImage(bytes)); } }
		/// <summary>
		/// Only resizes t to the downloaded image's size; Unity also loads the image's pixels into
		/// t.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D t) { var s = texture; t.Resize(s.width, s.height); }
	}
}
