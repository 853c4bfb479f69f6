/*
 * Loads and saves three sets of tifos: the user's saved tifos, downloaded tifos capped at five,
 * and staged tifos being edited, kept as one per stand size. The constructor loads either the
 * downloaded list alone or the saved and staged lists, so the staged-tifo methods need an instance
 * built without loadDownloaded. Each change is written straight back through FileManager.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TifoDataManager
{
	List<TifoData> tifoDataList;
	List<TifoData> stagedTifosDataList;

	public TifoDataManager(bool loadDownloaded = false)
	{
		if (loadDownloaded)
		{
			tifoDataList = LoadDataList(FileManager.FILENAME_DOWNLOADED_TIFO_DATA);
		}
		else
		{
			tifoDataList = LoadDataList(FileManager.FILENAME_TIFO_DATA);
			stagedTifosDataList = LoadDataList(FileManager.FILENAME_STAGED_TIFO_DATA);
		}
	}

	public TifoData GetTifo(int tifoIndex)
	{
		return tifoDataList[tifoIndex];
	}

	public void SetEditingTifo(int tifoIndex, StandSize standSize)
	{
		var tifoData = GetTifo(tifoIndex);
		// Copies the chosen saved tifo into the staged slot for its stand size.
		SaveEditingTifo(tifoData);
	}

	public TifoData GetStagedTifo(StandSize standSize)
	{
		for (var i = 0; i < stagedTifosDataList.Count; i++)
		{
			var tifoData = stagedTifosDataList[i];
			if (tifoData.GetStandSize() == standSize)
			{
				return tifoData;
			}
		}
		// When nothing is staged for that size, a fresh empty tifo is returned, and it is not
		// stored.
		return new TifoData(standSize);
	}

	public TifoData GetTutorialTifo()
	{
		List<TifoData> tutorialTifos = LoadDataList(FileManager.FILENAME_TUTORIAL_TIFO_DATA);
		if (tutorialTifos.Count == 0)
		{
			// With no saved tutorial tifo, an empty 162-seat tifo is returned.
			return new TifoData(StandSize.X162);
		}
		else
		{
			return tutorialTifos[0];
		}
	}

	public List<string> GetImageNames()
	{
		List<string> imageNames = new List<string>();
		for (int i = 0; i < tifoDataList.Count; i++)
		{
			imageNames.Add(tifoDataList[i].GetImageName());
		}
		return imageNames;
	}

	List<TifoData> LoadDataList(string filename)
	{
		var list = (List<TifoData>)FileManager.LoadData(filename);
		// A null result from FileManager becomes an empty list.
		return list == null ? new List<TifoData>() : list;
	}

	void LimitDownloadedTifoDataList()
	{
		int downloadLimit = 5;
		// Downloads are appended at the end, so removing from the front drops the oldest: a sixth
		// download pushes out the first.
		while (tifoDataList.Count > downloadLimit)
		{
			tifoDataList.RemoveAt(0);
		}
	}

	void SaveDownloadedTifoDataList()
	{
		LimitDownloadedTifoDataList();
		var filename = FileManager.FILENAME_DOWNLOADED_TIFO_DATA;
		FileManager.SaveData(filename, tifoDataList);
	}

	void SaveTifoDataList()
	{
		var filename = FileManager.FILENAME_TIFO_DATA;
		FileManager.SaveData(filename, tifoDataList);
	}

	void SaveStagedTifosDataList()
	{
		var filename = FileManager.FILENAME_STAGED_TIFO_DATA;
		FileManager.SaveData(filename, stagedTifosDataList);
	}

	int GetTifosAllowed()
	{
		var allowed = 9;
		return allowed;
	}

	string GetTifoLimitString()
	{
		return "No tifo slots left! Delete a tifo to save!";
	}

	public void DeleteTifoAt(int tifoIndex)
	{
		// A negative index skips the removal, but the list is still saved.
		if (tifoIndex >= 0)
		{
			//Remove background image
			FileManager.DeleteImage(tifoDataList[tifoIndex].GetImageName());
			//Remove TifoData from list
			tifoDataList.RemoveAt(tifoIndex);
		}

		SaveTifoDataList();
	}

	public string UploadTifo(
		Texture2D texture2d,
		StandSize standSize, 
		int tifoIndex, 
		string league, 
		string caption, 
		int weekAvailable, 
		TifoUpload.OnUploadedDelegate onUploaded,
		TifoUpload.OnUploadedErrorDelegate onUploadedError)
	{
		// A non-negative index uploads that saved tifo; otherwise the staged tifo for the stand
		// size is sent.
		var tifoData = tifoIndex >= 0 ? GetTifo(tifoIndex) : GetStagedTifo(standSize);
		TifoUploadData tifoUploadData = new TifoUploadData(tifoData, league, caption, weekAvailable);
		GameSparksManager.Instance.UploadTifo(
			texture2d, tifoUploadData, onUploaded, onUploadedError);
		// The upload finishes later through the callbacks; this text is only the status to show
		// right away.
		return "Uploading...";
	}

	public void SaveDownloadedTifo(TifoData tifoData)
	{
		tifoDataList.Add(tifoData);
		SaveDownloadedTifoDataList();
	}

	public bool HasTifoBeenDownloaded(string tifoId)
	{
		return GetDownloadedTifo(tifoId) != null;
	}

	public TifoData GetDownloadedTifo(string tifoId)
	{
		for (int i = 0; i < tifoDataList.Count; i++)
		{
			// Ids are compared with Equals against each stored tifo's id.
			if (tifoDataList[i].GetTifoId().Equals(tifoId))
			{
				return tifoDataList[i];
			}
		}
		return null;
	}
	
	public string SaveNewTifo(string imageName, StandSize standSize)
	{
		// Saving is refused once the list holds nine tifos.
		if (tifoDataList.Count == GetTifosAllowed())
		{
			return GetTifoLimitString();
		}
		// The staged object itself is added to the saved list, so both lists refer to the same
		// TifoData.
		var tifoData = GetStagedTifo(standSize);
		tifoData.SetImageName(imageName);
		tifoDataList.Add(tifoData);
		SaveTifoDataList();
		return "Tifo saved!";
	}

	public void SaveTutorialTifo(TifoData tifoData)
	{
		// The tutorial file always holds just this one tifo, replacing any earlier one.
		List<TifoData> list = new List<TifoData>();
		list.Add(tifoData);

		var filename = FileManager.FILENAME_TUTORIAL_TIFO_DATA;
		FileManager.SaveData(filename, list);
	}

	public void SaveEditingTifo(TifoData tifoData)
	{
		var listIndexForTifo = -1;
		for (var i = 0; i < stagedTifosDataList.Count; i++)
		{
			var stagedTifoData = stagedTifosDataList[i];
			// Only the first staged tifo with the same stand size is replaced; if there is none,
			// the new tifo is appended.
			if (stagedTifoData.GetStandSize() == tifoData.GetStandSize())
			{
				listIndexForTifo = i;
				break;
			}
		}
		
		if (listIndexForTifo >= 0)
		{
			stagedTifosDataList[listIndexForTifo] = tifoData;
		}
		else
		{
			stagedTifosDataList.Add(tifoData);
		}
		
		SaveStagedTifosDataList();
	}

	public void CreateStagedTifoList()
	{
		if (tifoDataList.Count > 0)
		{
			// Moves the first saved tifo into the staged list, saving the shortened saved list
			// first.
			var tifoData = tifoDataList[0];
			tifoDataList.RemoveAt(0);
			SaveTifoDataList();
			SaveEditingTifo(tifoData);
		}
	}
}
