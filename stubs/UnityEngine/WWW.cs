// Stand-in for the Unity engine's WWW and WWWForm: real HTTP through HttpClient, which honours http_proxy.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly List<(string field, byte[] data, string fileName, string mimeType)> files = new List<(string, byte[], string, string)>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			files.Add((fieldName, contents, fileName, mimeType));
		}

		// Url-encoded unless a file is attached, then multipart.
		internal HttpContent Content()
		{
			if (files.Count == 0) return new FormUrlEncodedContent(fields);
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> f in fields) content.Add(new StringContent(f.Value), f.Key);
			foreach ((string field, byte[] data, string fileName, string mimeType) in files)
			{
				ByteArrayContent part = new ByteArrayContent(data);
				part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(mimeType);
				content.Add(part, field, fileName);
			}
			return content;
		}
	}

	public sealed class WWW
	{
		/// <summary>
		/// In this stub a request fails with an error after 30 seconds; Unity's WWW has no timeout
		/// of its own.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;

		public string url { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		/// <summary>The reply is read in full when it arrives, so nothing is left to release.</summary>
		public void Dispose() { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Send(form);
		}

		async Task Send(WWWForm form)
		{
			try
			{
				using (HttpResponseMessage response = await client.PostAsync(url, form.Content()).ConfigureAwait(false))
				{
					text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.InnerException?.Message ?? e.Message;
				text = "";
			}
		}
	}
}
