using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class to cache asset bundles, so that when a new scene is loaded,
/// the asset bundles are still accessible.
/// </summary>
public static class AssetBundleCache
{
	private static Dictionary<string, AssetBundle> assetBundles;

	/// <summary>
	/// Initialize the class.
	/// </summary>
	public static void Init()
	{
		// Calling Init again drops the dictionary without unloading its bundles.
		assetBundles = new Dictionary<string, AssetBundle>();
	}

	/// <summary>
	/// Gets the asset bundle if it has been cached.
	/// </summary>
	/// <returns>The asset bundle.</returns>
	/// <param name="assetBundleName">This assert bundle's name.</param>
	public static AssetBundle GetAssetBundle(string assetBundleName)
	{
		AssetBundle ab;
		bool isStored = assetBundles.TryGetValue(assetBundleName, out ab);
		// A name that was never loaded returns null rather than throwing.
		return ab;
		
	}

	/// <summary>
	/// Load an asset bundle based on its name.
	/// </summary>
	/// <param name="assetBundleName">This asset bundle's name.</param>
	public static void LoadAssetBundle(string assetBundleName)
	{
		AssetBundle ab;
		// A bundle is loaded only once; later calls for the same name reuse the cached one.
		if (!assetBundles.TryGetValue(assetBundleName, out ab))
		{
			string path = Application.streamingAssetsPath + "/AssetBundles/";
			path += "Android/";
			path += assetBundleName;
			
			ab = AssetBundle.LoadFromFile(path);
			// A failed load is cached as null, so it is not retried until unloaded.
			assetBundles.Add(assetBundleName, ab);
		}
	}

	/// <summary>
	/// Unloads the asset bundle.
	/// </summary>
	/// <param name="assetBundleName">This asset bundle's name.</param>
	public static void UnloadAssetBundle(string assetBundleName)
	{
		AssetBundle ab;
		if (assetBundles.TryGetValue(assetBundleName, out ab))
		{
			// Passing false unloads the bundle but leaves objects already loaded from it alive.
			// A null entry from a failed load is only removed.
			if (ab != null)
			{
				ab.Unload(false);
			}
			assetBundles.Remove(assetBundleName);
		}
	}

	/// <summary>
	/// Unloads all asset bundles.
	/// </summary>
	public static void UnloadAllAssetBundles()
	{
		foreach(KeyValuePair<string, AssetBundle> pair in assetBundles)
		{
			// Null entries from failed loads are skipped but still cleared.
			if (pair.Value != null)
			{
				pair.Value.Unload(false);
			}
		}

		assetBundles.Clear();
	}
}
