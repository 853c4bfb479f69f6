// Stand-in for UnityEngine.WWW and WWWForm. A file:// URL is read; a form POST to a file:// URL
// writes the form's file there. These machines have no network: any other URL ends with an error
// and sends nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<byte[]> files = new List<byte[]>();

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			files.Add(contents);
		}
	}

	public sealed class WWW
	{
		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			if (!url.StartsWith("file://"))
			{
				error = "Cannot resolve destination host";
			}
			else
			{
				string path = new Uri(url).LocalPath;
				try
				{
					if (form != null)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(path));
						File.WriteAllBytes(path, form.files.Count > 0 ? form.files[0] : new byte[0]);
						bytes = new byte[0];
					}
					else
					{
						bytes = File.ReadAllBytes(path);
					}
				}
				catch (IOException e)
				{
					error = e.Message;
				}
			}
			isDone = true;
		}

		public string url { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>The downloaded image; a failed or non-image download gives a small blank texture.</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D texture = new Texture2D(8, 8);
				try
				{
					texture.LoadImage(bytes);
				}
				catch (Exception)
				{
				}
				return texture;
			}
		}
	}
}
