/*
 * Wraps the backend requests the game makes for tifos: device authentication, image upload and
 * save, loading, searching, rating and view counting. One object survives scene loads as the
 * shared instance, and most of the other methods are static: each sends one request and turns the
 * response into a callback. Uploading is the one stateful path. UploadTifo stores the tifo data
 * and both callbacks in fields, UploadImage posts the PNG, and the upload-complete message handler
 * later reads those fields to save the tifo. That handler is registered in Awake, so the instance
 * must exist before an upload finishes.
 */
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class GameSparksManager : MonoBehaviour 
{
	/// <summary>
	/// Receives the download URL that GetUploadedFileUrl obtains for an upload id.
	/// </summary>
	public delegate void GetUploadedRequestComplete (string fileUrl);

	/// <summary>
	/// These three fields are set by UploadTifo and read by UploadTifoData when the upload-complete
	/// message arrives. A second UploadTifo before that message replaces them, so only one upload's
	/// data and callbacks are held at a time.
	/// </summary>
	TifoUploadData tifoUploadData;
	TifoUpload.OnUploadedDelegate onTifoUploaded;
	TifoUpload.OnUploadedErrorDelegate onTifoUploadedError;

	static GameSparksManager instance = null;

	public static GameSparksManager Instance { get { return instance; } }

	void Awake () 
	{
		// The first object to wake becomes the instance and is kept across scene loads. Any later
		// copy destroys its own game object, so only the first one subscribes to upload-complete
		// messages.
		if (instance == null) 
		{
			instance = this;
			DontDestroyOnLoad(gameObject);

			GameSparks.Api.Messages.UploadCompleteMessage.Listener += OnFileUploadComplete;
		} 
		else 
		{
			Destroy(this.gameObject);
		}
	}

	public static void AuthenticateDevice ()
	{
		// A request is sent only when the SDK reports no authenticated session. The result is only
		// logged, so callers get no signal of success or failure.
		if (!GS.Authenticated) 
		{
			new DeviceAuthenticationRequest ()
			.Send ((response) => 
				{
					if (!response.HasErrors) 
					{
						Debug.Log("Device Authenticated...");
					}
					else 
					{
						Debug.Log("Error Authenticating Device...");
					}
				}
			);
		}
	}

	/// <summary>
	/// Steps: get an upload URL, POST the PNG, and wait for UploadCompleteMessage. Only then is the
	/// tifo data saved with that upload id, and onUploaded or onUploadedError fires from that last
	/// step; a failed URL request or POST fires onUploadedError at once.
	/// </summary>
	public void UploadTifo (Texture2D texture2d, TifoUploadData tifoUploadData, TifoUpload.OnUploadedDelegate onUploaded, TifoUpload.OnUploadedErrorDelegate onUploadedError) 
	{
		this.tifoUploadData = tifoUploadData;
		onTifoUploaded = onUploaded;
		onTifoUploadedError = onUploadedError;

		new GetUploadUrlRequest ()
			.Send ((response) => 
				{
					if (!response.HasErrors) 
					{
						// The PNG post runs as a coroutine on this object. Success is not reported
						// here but through the upload-complete message handled in
						// OnFileUploadComplete.
						StartCoroutine(UploadImage(texture2d, response.Url));
					}
					else 
					{
						onTifoUploadedError();
					}
				}
		);
	}

	/// <summary>
	/// This is the last upload step. The stored JSON is wrapped as request data and sent with the
	/// caption, league, week and the upload id that ties the saved record to the posted image, and
	/// the stored callbacks report the outcome.
	/// </summary>
	void UploadTifoData (string uploadId) 
	{
		GSRequestData tifoData = new GSRequestData(tifoUploadData.TifoDataJson);

		new LogEventRequest_SaveTifo()
			.Set_tifoData(tifoData)
			.Set_caption(tifoUploadData.Caption)
            .Set_league(tifoUploadData.League)
            .Set_uploadId(uploadId)
            .Set_weekAvailable(tifoUploadData.WeekAvailable)
			.Send ((response) => 
				{
					if (!response.HasErrors) 
					{
						onTifoUploaded();

					}
					else 
					{
						onTifoUploadedError();
					}
				}
			);
	}

	IEnumerator UploadImage (Texture2D texture2d , string uploadUrl) 
	{
		WWWForm form = new WWWForm();
		byte[] imageData = texture2d.EncodeToPNG();

		form.AddBinaryData("file", imageData, "tifoUpload.png", "image/png");

		// POST Image Data
		WWW w = new WWW(uploadUrl, form);
		yield return w;  

		// Only a failed post is reported here. On success the coroutine ends quietly, and the flow
		// resumes when the upload-complete message arrives.
		if (!string.IsNullOrEmpty(w.error)) 
		{
			onTifoUploadedError();
		}

	}

	// Method to retrieve the UploadId after the file is succesfully uploaded and contained within the received message
	// this will then save the tifo data for that upload
	public void OnFileUploadComplete(GSMessage message)
	{
		string uploadId = message.BaseData.GetString("uploadId");
		UploadTifoData(uploadId);
	}

	public static void DownloadTifo (string tifoId,  TifoDownload.OnTifoDownloadedDelegate onTifoDownloaded, TifoDownload.OnTifoDownloadErrorDelegate onTifoDownloadError) 
	{
		new GameSparks.Api.Requests.LogEventRequest_LoadTifo ()
			.Set_tifoId(tifoId)
			.Send ((response) => 
				{
					if (!response.HasErrors) 
					{
						// The saved tifo comes back under scriptData.tifoData and is passed on as
						// raw JSON, paired with the requested id.
						string json = response.BaseData.GetGSData("scriptData").GetGSData("tifoData").JSON;
                        TifoDownloadData tifoDownloadData = new TifoDownloadData(tifoId, json);
                        onTifoDownloaded(tifoDownloadData);
					}
					else 
					{
						onTifoDownloadError();
					}
				}
			);
	}

	public static void SearchTifo (string searchString, string league, 
		int week, int sortRatings,
		int sortViews, int requestLeagueList, TifoSearch.OnSearchCompleteDelegate onSearchComplete,
		TifoSearch.OnLeagueListReceivedDelegate onLeagueListReceived ,TifoSearch.OnSearchErrorDelegate onSearchError) 
	{
		// The filter and sort values are sent as given. On success, the results reach
		// onSearchComplete first, and the league list follows only if the response carries one.
		new GameSparks.Api.Requests.LogEventRequest_SearchTifos ()
			.Set_searchString(searchString)
			.Set_league(league)
			.Set_week(week)
			.Set_sortRatings(sortRatings)
			.Set_sortViews(sortViews)
            .Set_requestLeagueList(requestLeagueList)
			.Send ((response) => 
				{
					if (!response.HasErrors) 
					{
						// Parse Json Data and sort into search results
                        GSData scriptData = response.BaseData.GetGSData("scriptData");
                        List<GSData> tifoDatas = scriptData.GetGSDataList("tifoSearchResults");
                        List<TifoSearchResultData> tifoSearchResults = new List<TifoSearchResultData>();

                        for (int i = 0; i < tifoDatas.Count; i++) 
                        {
                            GSData tifoData = tifoDatas[i];
                            string json = tifoData.JSON;
                            // Each result is parsed from its own JSON, and then TifoId is set from
                            // the nested _id.$oid field of the same record.
                            TifoSearchResultData tifoSearchResultData = JsonUtility.FromJson<TifoSearchResultData>(json);

                            tifoSearchResultData.TifoId = tifoData.GetGSData("_id").GetString("$oid");
                            tifoSearchResults.Add(tifoSearchResultData);
                        }
                        
                        onSearchComplete(tifoSearchResults);

                        List<string> leagueList = scriptData.GetStringList("leagueList");
                        // The league list is optional in the response; when it is absent,
                        // onLeagueListReceived is not called at all.
                        if (leagueList != null)
                        {
                            onLeagueListReceived(leagueList);
                        }

					}
					else 
					{
						onSearchError();
					}
				}
		);
	}

	public static void GetUploadedFileUrl (string uploadId, GetUploadedRequestComplete getUploadedRequestComplete) 
	{
		new GetUploadedRequest ()
			.SetUploadId(uploadId)
			.Send ((response) => 
		{
			// The callback fires only on success. On error nothing is called, so a caller waiting
			// for a URL gets no answer.
			if(!response.HasErrors)
			{
				getUploadedRequestComplete(response.Url);
			}
		});
	}

	public static void CheckIfShouldRateTifo(string tifoId, TifoRate.ShouldRateTifoDelegate shouldRateTifoCallback)
	{
		new LogEventRequest_ShouldRateTifo ()
			.Set_tifoId(tifoId)
			.Send ((response) => 
		{
			// As with the upload URL, the callback runs only when the response has no errors.
			if(!response.HasErrors)
			{
				bool shouldRateTifo = response.BaseData.GetGSData("scriptData").GetBoolean("shouldRateTifo").Value;
				shouldRateTifoCallback(shouldRateTifo);
			}
		});
	}

	public static void RateTifo(string tifoId, int rating)
	{
		// This is fire and forget: the response handler is empty, so neither success nor failure
		// reaches the caller.
		new LogEventRequest_RateTifo ()
			.Set_tifoId(tifoId)
			.Set_rating(rating)
			.Send ((response) => 
		{
		});
	}

	public static void RegisterTifoView(string tifoId)
	{
		// Like RateTifo, this sends the view and ignores the response.
		new LogEventRequest_RegisterTifoView()
			.Set_tifoId(tifoId)
			.Send ((response) => 
		{
		});
	}
}
