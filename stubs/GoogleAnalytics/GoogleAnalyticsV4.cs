// Stand-in for the Google Analytics V4 plugin: the hits the game logs are kept and printed; none
// is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static GoogleAnalyticsV4 instance;

	/// <summary>Every hit logged, as "type: details".</summary>
	public static readonly List<string> Hits = new List<string>();

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Hit(string hit)
	{
		Hits.Add(hit);
		Debug.Log("Analytics " + hit);
	}

	public void StartSession()
	{
		Hit("session: start");
	}

	public void LogScreen(string title)
	{
		Hit("screen: " + title);
	}

	public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
	{
		Hit("social: " + socialNetwork + " " + socialAction + " " + socialTarget);
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Hit("event: " + builder.category + " " + builder.action);
	}
}

public class EventHitBuilder
{
	internal string category;
	internal string action;

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		category = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		action = eventAction;
		return this;
	}
}
