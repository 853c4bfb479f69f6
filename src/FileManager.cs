/*
 * Provides static helpers for app storage under Application.persistentDataPath: binary-serialized
 * data files named by the constants, and PNG images in a TifoImages subfolder. LoadData returns
 * null for a missing file, and SaveData replaces any existing one. The image helpers build names
 * and paths, then load, resize, rewrite and delete PNGs.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class FileManager
{
	public static readonly string FILENAME_STAGED_TIFO_DATA = "stagedTifoData.gd";
	public static readonly string FILENAME_TIFO_DATA = "tifoData.gd";
	public static readonly string FILENAME_TUTORIAL_TIFO_DATA = "tutorialTifoData.gd";
	public static readonly string FILENAME_DOWNLOADED_TIFO_DATA = "downloadedTifoData.gd";
	public static readonly string FILENAME_MATERIAL_DATA = "materialData.gd";
	public static readonly string FILENAME_CHARACTER_DATA = "characterData.gd";
	public static readonly string FILENAME_BANNER_DATA = "bannerData.gd";
	public static readonly string FILENAME_COLOR_DATA = "colorData.gd";
	public static readonly string FILENAME_NON_CONSUMABLE_DATA = "nonConsumableData.gd";
	private static readonly string DIRECTORY_TIFO_IMAGES = "TifoImages";

	/// <summary>
	/// Returns the deserialized object for the caller to cast, or null when the file does not
	/// exist.
	/// </summary>
	public static object LoadData(string filename)
	{
		string filePath = Application.persistentDataPath + "/" + filename;
		if (File.Exists(filePath))
		{
			BinaryFormatter bf = new BinaryFormatter();
			using (FileStream file = File.Open(filePath, FileMode.Open))
			{
				return bf.Deserialize(file);
			}
		}
		return null;
	}

	public static void SaveData(string filename, object data)
	{
		BinaryFormatter bf = new BinaryFormatter();
		string filePath = Application.persistentDataPath + "/" + filename;
		// FileMode.Create truncates an existing file, so each save fully replaces the previous
		// data.
		FileStream file = File.Open(filePath, FileMode.Create);
		bf.Serialize(file, data);
		file.Close();
	}

	// Retrieves the whole path, including the image name
	public static string GenerateScreenShotPath(string imageName)
	{
		// GetImagesDirectory creates the folder under persistentDataPath but returns only its
		// name, so this path is relative, e.g. "TifoImages/TifoShare.png". GetImagePath builds the
		// absolute form.
		string imagesDirectory = GetImagesDirectory();
		string path = imagesDirectory + "/" + imageName;
		return path;
	}

	public static string GetShareImageName()
	{
		// A fixed name is used, since it's constantly overwritten by the new tifo share image
		return "TifoShare.png";
	}

	public static string GetUploadImageName()
	{
		return "TifoUpload.png";
	}

	public static string GenerateImageName()
	{
		string fileNameBase = "Tifo";
		string fileNameExtension = ".png";
		string name = GenerateUniqueFileName(fileNameBase, fileNameExtension);
		return name; 
	}

	public static string GetImagePath(string imageName)
	{
		return Application.persistentDataPath + "/" + DIRECTORY_TIFO_IMAGES + "/" + imageName;
	}

	/// <summary>
	/// Overwrites the stored PNG with the resized version and keeps the aspect ratio. For example,
	/// 1000×500 resized to width 250 gives a factor of 0.25 and a height of 125.
	/// </summary>
	public static Texture2D ResizeImage(string imageName, int width)
	{
		string imagePath = GetImagePath(imageName);
		Texture2D resizedTexture2D = LoadPNGAsTexture(imagePath);
		
		float widthScaleFactor = (float) width / resizedTexture2D.width;
		int height = Mathf.RoundToInt(widthScaleFactor * resizedTexture2D.height);
		TextureScale.Point(resizedTexture2D, width, height);
		SaveTextureAsPNG(resizedTexture2D, imagePath);
		
		return resizedTexture2D;
	}

	public static void DeleteImage(string imageName)
	{
		string imagePath = GetImagePath(imageName);
		File.Delete(imagePath);
	}

	private static string GetImagesDirectory()
	{
		string imagesDirectory = DIRECTORY_TIFO_IMAGES;
		string path = Application.persistentDataPath + "/" + imagesDirectory;
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		return imagesDirectory;
	}

	private static string GenerateUniqueFileName(string baseName, string extension = "")
	{
		// '/' and ':' cannot appear in file names, so they become '-'. The format follows the
		// current culture, and two calls within the same second produce the same name.
		string date = DateTime.Now.ToShortDateString().Replace("/", "-");
		string time = DateTime.Now.ToLongTimeString().Replace(":", "-");
		string uniqueName = baseName + "_" + date + "_" + time + extension;
		return uniqueName;
	}

	/// <summary>
	/// Only UnauthorizedAccessException maps to null; other errors, such as a missing file,
	/// propagate.
	/// </summary>
	public static byte[] LoadFile(string path)
	{
	    try
	    {
	       byte[] data = System.IO.File.ReadAllBytes(path);
	       return data;
	    }
	    catch(System.UnauthorizedAccessException)
	    {
	        return null;
	    }
	}

	public static Texture2D LoadPNGAsTexture(string path)
	{
	    try
	    {
	       byte[] imageData = File.ReadAllBytes(path);
	       // LoadImage resizes the texture to the image's dimensions, so the 0×0 start size is
	       // replaced.
	       Texture2D texture = new Texture2D(0, 0);
	       texture.LoadImage(imageData);
	       return texture;
	    }
	    catch(UnauthorizedAccessException)
	    {
	        return null;
	    }
	}

	public static void SaveTextureAsPNG(Texture2D texture, string path)
	{
		byte[] imageBytes = texture.EncodeToPNG();
		File.WriteAllBytes(path, imageBytes);
	}
}
