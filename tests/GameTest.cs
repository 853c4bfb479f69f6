using System;
using System.IO;
using UnityEngine;

/// <summary>Every test starts from a fresh world, fresh game statics and an empty data folder.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "tifo-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Player.Reset(typeof(MainMenu).Assembly);
		Player.SetDataFolders(DataPath, Path.Combine(DataPath, "StreamingAssets"));
	}

	public void Dispose()
	{
		Player.Reset();
		Directory.Delete(DataPath, true);
	}
}
