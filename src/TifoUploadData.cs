/*
 * Holds the fields of one tifo upload, with the tifo turned into JSON at the moment this object is
 * built.
 */
using UnityEngine;

public class TifoUploadData
{
	string tifoDataJson;
	string league;
	string caption;
	int weekAvailable;

	public TifoUploadData(TifoData tifoData, string league, string caption, int weekAvailable)
	{
		// The seat grid is flattened so JsonUtility can include it, and the flat copy is then
		// cleared from the source tifo.
		tifoData.FlattenSeatData();
		tifoDataJson = JsonUtility.ToJson(tifoData);
		tifoData.ClearFlatSeatData();
		this.league = league;
		this.caption = caption;
		this.weekAvailable = weekAvailable;
	}

	public string TifoDataJson
	{
		get
		{
			return tifoDataJson;
		}
	}

	public string League
	{
		get
		{
			return league;
		}
	}

	public string Caption
	{
		get
		{
			return caption;
		}
	}

	public int WeekAvailable
	{
		get
		{
			return weekAvailable;
		}
	}
}
