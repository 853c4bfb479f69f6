// Stand-in for the GameSparks SDK: the request, response and message classes the game names,
// GSData over JSON, and GS.Authenticated. Requests go to the in-process stand-in server (Server.cs)
// and their answers, like the server's messages, arrive on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks.Platforms
{
	public interface IGameSparksTimer
	{
	}

	public interface IGameSparksWebSocket
	{
	}
}

namespace GameSparks.Core
{
	public class GSData
	{
		internal readonly JObject data;

		public GSData() : this(new JObject())
		{
		}

		internal GSData(JObject data)
		{
			this.data = data;
		}

		public string JSON
		{
			get { return data.ToString(Newtonsoft.Json.Formatting.None); }
		}

		public string GetString(string key)
		{
			return (string)data[key];
		}

		public bool? GetBoolean(string key)
		{
			return (bool?)data[key];
		}

		public GSData GetGSData(string key)
		{
			return data[key] is JObject o ? new GSData(o) : null;
		}

		public List<GSData> GetGSDataList(string key)
		{
			return data[key] is JArray a ? a.OfType<JObject>().Select(o => new GSData(o)).ToList() : null;
		}

		public List<string> GetStringList(string key)
		{
			return data[key] is JArray a ? a.Select(t => (string)t).ToList() : null;
		}
	}

	public class GSRequestData : GSData
	{
		public GSRequestData(string json) : base(JObject.Parse(json))
		{
		}
	}

	public static class GS
	{
		public static bool Authenticated
		{
			get { return Server.Authenticated; }
		}
	}
}

namespace GameSparks.Api.Responses
{
	using GameSparks.Core;

	public class GSTypedResponse
	{
		public GSData BaseData { get; internal set; } = new GSData();

		public bool HasErrors
		{
			get { return BaseData.data["error"] != null; }
		}
	}

	public class AuthenticationResponse : GSTypedResponse
	{
	}

	public class LogEventResponse : GSTypedResponse
	{
	}

	public class UploadUrlResponse : GSTypedResponse
	{
		public string Url
		{
			get { return BaseData.GetString("url"); }
		}
	}

	public class UploadedResponse : GSTypedResponse
	{
		public string Url
		{
			get { return BaseData.GetString("url"); }
		}
	}
}

namespace GameSparks.Api.Messages
{
	using GameSparks.Core;

	public class GSMessage
	{
		public GSData BaseData { get; internal set; }
	}

	public class UploadCompleteMessage : GSMessage
	{
		public static Action<UploadCompleteMessage> Listener;
	}
}

namespace GameSparks.Api.Requests
{
	using GameSparks.Api.Responses;
	using GameSparks.Core;

	/// <summary>A request: its fields as JSON, answered by the server on a later frame.</summary>
	public abstract class GSTypedRequest<TRequest, TResponse>
		where TRequest : GSTypedRequest<TRequest, TResponse>
		where TResponse : GSTypedResponse, new()
	{
		internal readonly JObject fields = new JObject();

		protected GSTypedRequest(string requestType)
		{
			fields["@class"] = requestType;
		}

		protected TRequest Set(string key, JToken value)
		{
			fields[key] = value;
			return (TRequest)this;
		}

		public void Send(Action<TResponse> callback)
		{
			Server.Send(fields, answer => callback(new TResponse { BaseData = new GSData(answer) }));
		}
	}

	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
	{
		public DeviceAuthenticationRequest() : base(".DeviceAuthenticationRequest")
		{
		}
	}

	public class GetUploadUrlRequest : GSTypedRequest<GetUploadUrlRequest, UploadUrlResponse>
	{
		public GetUploadUrlRequest() : base(".GetUploadUrlRequest")
		{
		}
	}

	public class GetUploadedRequest : GSTypedRequest<GetUploadedRequest, UploadedResponse>
	{
		public GetUploadedRequest() : base(".GetUploadedRequest")
		{
		}

		public GetUploadedRequest SetUploadId(string uploadId) { return Set("uploadId", uploadId); }
	}

	public abstract class LogEventRequest<TRequest> : GSTypedRequest<TRequest, LogEventResponse>
		where TRequest : LogEventRequest<TRequest>
	{
		protected LogEventRequest(string eventKey) : base(".LogEventRequest")
		{
			fields["eventKey"] = eventKey;
		}
	}

	public class LogEventRequest_SaveTifo : LogEventRequest<LogEventRequest_SaveTifo>
	{
		public LogEventRequest_SaveTifo() : base("SaveTifo")
		{
		}

		public LogEventRequest_SaveTifo Set_tifoData(GSData value) { return Set("tifoData", value.data); }
		public LogEventRequest_SaveTifo Set_caption(string value) { return Set("caption", value); }
		public LogEventRequest_SaveTifo Set_league(string value) { return Set("league", value); }
		public LogEventRequest_SaveTifo Set_uploadId(string value) { return Set("uploadId", value); }
		public LogEventRequest_SaveTifo Set_weekAvailable(long value) { return Set("weekAvailable", value); }
	}

	public class LogEventRequest_LoadTifo : LogEventRequest<LogEventRequest_LoadTifo>
	{
		public LogEventRequest_LoadTifo() : base("LoadTifo")
		{
		}

		public LogEventRequest_LoadTifo Set_tifoId(string value) { return Set("tifoId", value); }
	}

	public class LogEventRequest_SearchTifos : LogEventRequest<LogEventRequest_SearchTifos>
	{
		public LogEventRequest_SearchTifos() : base("SearchTifos")
		{
		}

		public LogEventRequest_SearchTifos Set_searchString(string value) { return Set("searchString", value); }
		public LogEventRequest_SearchTifos Set_league(string value) { return Set("league", value); }
		public LogEventRequest_SearchTifos Set_week(long value) { return Set("week", value); }
		public LogEventRequest_SearchTifos Set_sortRatings(long value) { return Set("sortRatings", value); }
		public LogEventRequest_SearchTifos Set_sortViews(long value) { return Set("sortViews", value); }
		public LogEventRequest_SearchTifos Set_requestLeagueList(long value) { return Set("requestLeagueList", value); }
	}

	public class LogEventRequest_ShouldRateTifo : LogEventRequest<LogEventRequest_ShouldRateTifo>
	{
		public LogEventRequest_ShouldRateTifo() : base("ShouldRateTifo")
		{
		}

		public LogEventRequest_ShouldRateTifo Set_tifoId(string value) { return Set("tifoId", value); }
	}

	public class LogEventRequest_RateTifo : LogEventRequest<LogEventRequest_RateTifo>
	{
		public LogEventRequest_RateTifo() : base("RateTifo")
		{
		}

		public LogEventRequest_RateTifo Set_tifoId(string value) { return Set("tifoId", value); }
		public LogEventRequest_RateTifo Set_rating(long value) { return Set("rating", value); }
	}

	public class LogEventRequest_RegisterTifoView : LogEventRequest<LogEventRequest_RegisterTifoView>
	{
		public LogEventRequest_RegisterTifoView() : base("RegisterTifoView")
		{
		}

		public LogEventRequest_RegisterTifoView Set_tifoId(string value) { return Set("tifoId", value); }
	}
}
