// Stand-in for the OneSignal push notification SDK: it keeps the handler for opened notifications,
// and the host can deliver an opened notification to it, as a tap on a push would.
using System;

public class OSNotificationOpenedResult
{
}

public class OneSignal
{
	public enum LOG_LEVEL
	{
		NONE,
		FATAL,
		ERROR,
		WARN,
		INFO,
		DEBUG,
		VERBOSE
	}

	public delegate void NotificationOpened(OSNotificationOpenedResult result);

	static NotificationOpened openedHandler;

	/// <summary>Whether EndInit has started the service.</summary>
	public static bool Started { get; private set; }

	internal static void ResetState()
	{
		openedHandler = null;
		Started = false;
	}

	public static Builder StartInit(string appId)
	{
		return new Builder();
	}

	/// <summary>Host side: the player taps a push notification.</summary>
	public static void DeliverOpenedNotification(OSNotificationOpenedResult result)
	{
		openedHandler?.Invoke(result);
	}

	public class Builder
	{
		NotificationOpened handler;

		public Builder HandleNotificationOpened(NotificationOpened handler)
		{
			this.handler = handler;
			return this;
		}

		public void EndInit()
		{
			openedHandler = handler;
			Started = true;
		}
	}
}
