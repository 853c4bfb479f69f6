// Stand-in for UnityEngine.WWW and WWWForm. A file:// URL is read; a form POST to a file:// URL
// writes the form's file there. These machines have no network: an http(s) URL is read from the
// file <folder>/<host>/<path> of the web folder that the host sets on Player (Player.WebFolder),
// its query ignored, as a stand-in for that web server; any other URL, or one with no such file,
// ends with an error and sends nothing.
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
			string path = url.StartsWith("file://") ? new Uri(url).LocalPath : WebPath(url, form);
			if (path == null)
			{
				error = "Cannot resolve destination host";
			}
			else
			{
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

		/// <summary>The web folder's file for a GET of an http(s) URL; null when there is none.</summary>
		static string WebPath(string url, WWWForm form)
		{
			if (Player.WebFolder == null || form != null || !url.StartsWith("http://") && !url.StartsWith("https://"))
			{
				return null;
			}
			Uri uri = new Uri(url);
			string path = Path.Combine(Player.WebFolder, uri.Host, uri.AbsolutePath.TrimStart('/'));
			return File.Exists(path) ? path : null;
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
