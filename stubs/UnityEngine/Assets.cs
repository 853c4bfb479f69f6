// Stand-in for the engine's assets: Resources and AssetBundle serve what the host registered
// (prefabs by path; art that nobody registered is a blank placeholder named by its path), and the
// asset types the game names: Sprite, Texture2D (real PNG decoding and encoding), Font, AudioClip,
// AnimationClip, animator controllers and Material.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		internal static void Register(string path, Object asset)
		{
			asset.name = asset.name ?? Path.GetFileName(path);
			assets[path] = asset;
		}

		internal static void Clear()
		{
			assets.Clear();
		}

		internal static Object Find(string path, Type type)
		{
			if (assets.TryGetValue(path, out Object asset) && type.IsInstanceOfType(asset))
			{
				return asset;
			}
			if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
			{
				return null;
			}
			// Any other type gets a blank object named by its path and stored there, where Unity's
			// Resources.Load returns null for a path it does not find.
			Object placeholder = (Object)Activator.CreateInstance(type, true);
			placeholder.name = path;
			assets[path] = placeholder;
			return placeholder;
		}

		public static Object Load(string path)
		{
			return Find(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Find(path, typeof(T));
		}

		/// <summary>The registered assets at that path or under it as a folder, by path order.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return assets.Where(pair => (pair.Key == path || pair.Key.StartsWith(path + "/")) && pair.Value is T)
				.OrderBy(pair => pair.Key, StringComparer.Ordinal)
				.Select(pair => (T)pair.Value)
				.ToArray();
		}

		public static void UnloadUnusedAssets()
		{
		}
	}

	/// <summary>Serves the assets registered under "bundle name/asset name".</summary>
	public sealed class AssetBundle : Object
	{
		bool unloaded;

		public static AssetBundle LoadFromFile(string path)
		{
			// Reads no file: any path gives a bundle, where Unity's LoadFromFile returns null for
			// a file it cannot load.
			return new AssetBundle { name = Path.GetFileName(path) };
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return unloaded ? null : (T)Resources.Find(this.name + "/" + name, typeof(T));
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			unloaded = true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, name = texture.name };
		}
	}

	public class Texture2D : Object
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		internal Texture2D() : this(0, 0)
		{
		}

		public int width { get; private set; }
		public int height { get; private set; }

		public bool LoadImage(byte[] data)
		{
			ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			width = image.Width;
			height = image.Height;
			pixels = new Color[width * height];
			// Pixels keep the decoder's top-row-first order, while Unity's GetPixels starts at the
			// bottom row; EncodeToPNG writes the same order back, so a round trip here keeps the
			// image upright.
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = new Color(image.Data[i * 4] / 255f, image.Data[i * 4 + 1] / 255f, image.Data[i * 4 + 2] / 255f, image.Data[i * 4 + 3] / 255f);
			}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			byte[] data = new byte[width * height * 4];
			for (int i = 0; i < pixels.Length; i++)
			{
				data[i * 4] = (byte)Math.Round(pixels[i].r * 255);
				data[i * 4 + 1] = (byte)Math.Round(pixels[i].g * 255);
				data[i * 4 + 2] = (byte)Math.Round(pixels[i].b * 255);
				data[i * 4 + 3] = (byte)Math.Round(pixels[i].a * 255);
			}
			using (MemoryStream stream = new MemoryStream())
			{
				new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			pixels = (Color[])colors.Clone();
		}

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			return true;
		}

		public void Apply()
		{
		}
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class AnimationClip : Object
	{
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public AnimationClip this[string name]
		{
			get { return overrides.TryGetValue(name, out AnimationClip clip) ? clip : null; }
			set { overrides[name] = value; }
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}
}
