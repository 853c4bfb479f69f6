/*
 * Holds a tifo's seat grid, railing settings, animation speed, stand size, image name and id.
 * JsonUtility cannot write the grid's two-dimensional array, so callers flatten it into
 * flatSeatData before JSON conversion and rebuild it with UnflattenSeatData after reading. The
 * flat copy is cleared afterwards.
 */
using System;
using UnityEngine;

[Serializable]
public class TifoData
{
	SeatData[,] seatData;
	string imageName;
	[SerializeField]
	RailingData railingData;
	[SerializeField]
	AnimationSpeed animSpeed;
	[SerializeField]
	StandSize standSize;

	[SerializeField]
	RailingData topRailingData;

	[SerializeField]
	SeatData[] flatSeatData;

	[SerializeField]
	string tifoId;

	public TifoData(StandSize standSize)
	{
		// The grid size comes from the stand size, and every seat starts as a new SeatData.
		var standDimens = GetStandDimensions(standSize);
		var rowCount = (int)standDimens.x;
		var columnCount = (int)standDimens.y;
		seatData = new SeatData[rowCount, columnCount];
		for (var i = 0; i < rowCount; i++)
		{
			for (var j = 0; j < columnCount; j++)
			{
				seatData[i, j] = new SeatData();
			}
		}
		imageName = string.Empty;
		railingData = new RailingData();
		topRailingData = new RailingData();
		animSpeed = AnimationSpeed.X1;
		this.standSize = standSize;
	}

	public TifoData(TifoData tifoData)
	{
		// The seat array is shared with the source rather than copied, so seat edits show in both
		// objects.
		this.seatData = tifoData.seatData;
		this.imageName = tifoData.imageName;
		this.railingData = tifoData.railingData;
		this.topRailingData = tifoData.topRailingData;
		this.animSpeed = tifoData.animSpeed;
		this.standSize = tifoData.standSize;
	}

	public TifoData(SeatData[,] seatData, RailingData railingData,
		RailingData topRailingData, AnimationSpeed animSpeed, StandSize standSize)
	{
		this.seatData = seatData;
		this.imageName = string.Empty;
		this.railingData = railingData;
		this.topRailingData = topRailingData;
		this.animSpeed = animSpeed;
		this.standSize = standSize;
	}

	public static Vector2 GetStandDimensions(StandSize standSize)
	{
		// X162 is 9 rows by 18 columns (162 seats); every other size is 6 by 15 (90 seats).
		return standSize == StandSize.X162 ? new Vector2(9, 18) : new Vector2(6, 15);
	}

	public RailingData GetRailingData(bool isTopRailing)
	{
		if (isTopRailing)
		{
			// A missing railing is created on first read, so callers never receive null.
			if (topRailingData == null)
			{
				topRailingData = new RailingData();
			}
			return topRailingData;
		}
		else
		{
			if (railingData == null)
			{
				railingData = new RailingData();
			}
			return railingData;
		}
	}

	public SeatData[,] GetSeatData()
	{
		return seatData;
	}

	public void SetImageName(string imageName)
	{
		this.imageName = imageName;
	}

	public string GetImageName()
	{
		return imageName;
	}

	public AnimationSpeed GetAnimSpeed()
	{
		return animSpeed;
	}

	public StandSize GetStandSize()
	{
		return standSize;
	}

	public void SetTifoId(string tifoId)
	{
		this.tifoId = tifoId;
	}

	public string GetTifoId()
	{
		return tifoId;
	}

	public void FlattenSeatData()
	{
		var rowCount = seatData.GetLength(0);
		var columnCount = seatData.GetLength(1);
		var seatCount = rowCount * columnCount;
		flatSeatData = new SeatData[seatCount];

		for (var row = 0; row < rowCount; row++)
		{
			for (var column = 0; column < columnCount; column++)
			{
				// Row-major order: with 18 columns, row 2 column 5 lands at 2*18+5 = 41.
				var flatIndex = row * columnCount + column;
				flatSeatData[flatIndex] = seatData[row, column];
			}
		}
	}

	public void UnflattenSeatData()
	{
		// The dimensions come from standSize, not from the flat array, so flatSeatData must hold
		// at least rows times columns entries.
		var standDimens = GetStandDimensions(standSize);
		var rowCount = (int)standDimens.x;
		var columnCount = (int)standDimens.y;
		seatData = new SeatData[rowCount, columnCount];

		for (var row = 0; row < rowCount; row++)
		{
			for (var column = 0; column < columnCount; column++)
			{
				var flatIndex = row * columnCount + column;
				seatData[row, column] = flatSeatData[flatIndex];
			}
		}

		// The flat copy is dropped once the grid has been rebuilt.
		ClearFlatSeatData();
	}

	public void ClearFlatSeatData()
	{
		flatSeatData = null;
	}
}
