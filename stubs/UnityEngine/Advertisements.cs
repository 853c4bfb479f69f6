// Stand-in for the Unity Ads service (UnityEngine.Advertisements): a plain ad service that is
// ready once initialized and reports every shown ad as Finished. No ad network is reached.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isSupported
		{
			get { return true; }
		}

		public static bool isInitialized { get; private set; }

		/// <summary>How many times the service was initialized.</summary>
		public static int InitializeCount { get; private set; }

		/// <summary>How many ads were shown.</summary>
		public static int ShownCount { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
			InitializeCount++;
		}

		public static bool IsReady()
		{
			return isInitialized;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			ShownCount++;
			Console.WriteLine("Ad shown");
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}

		internal static void Reset()
		{
			isInitialized = false;
			InitializeCount = 0;
			ShownCount = 0;
		}
	}
}
