/*
 * Sends the player's milestones to the game server's "track" endpoint as {"event": name, ...}
 * with the values of the event (levels reached, money spent, invites, retention and so on).
 */
public class GameServerTracker
{
	/// <summary>
	/// Each Track method builds one event object and hands it straight to Send; this class queues
	/// and retries nothing.
	/// </summary>
	public void TrackLevelReached(int levelId)
	{
		Send(CreateEvent("LevelReached", "level", levelId));
	}

	public void TrackTotalMoneySpentChanged(float prevValue, float newValue)
	{
		// Both values go out so the server sees the change. For example, 4.99 then 9.98 gives
		// {"event":"MoneySpent","prev":4.99,"total":9.98}.
		var json = CreateEvent("MoneySpent");
		json.AddField("prev", prevValue);
		json.AddField("total", newValue);
		Send(json);
	}

	public void TrackBecomeDepositor()
	{
		Send(CreateEvent("BecomeDepositor"));
	}

	public void TrackBecomeDepositor(int count)
	{
		Send(CreateEvent("BecomeDepositor", "count", count));
	}

	public void TrackRewardedViedoWatched(int views)
	{
		Send(CreateEvent("RewardedVideoWatched", "views", views));
	}

	public void TrackAllFriendsInvited()
	{
		Send(CreateEvent("AllFriendsInvited"));
	}

	public void TrackFriendsInvite(int prevAmount, int currentAmount)
	{
		var json = CreateEvent("FriendsInvite");
		json.AddField("prev", prevAmount);
		json.AddField("count", currentAmount);
		Send(json);
	}

	public void TrackDailyEventAchieved()
	{
		Send(CreateEvent("DailyEventAchieved"));
	}

	public void TrackMilestoneSeconds(int value)
	{
		Send(CreateEvent("MilestoneSeconds", "seconds", value));
	}

	public void TrackRetention(int days)
	{
		Send(CreateEvent("Retention", "days", days));
	}

	public void TrackNewSignIn(int signInCount)
	{
		Send(CreateEvent("SignIn", "count", signInCount));
	}

	private static JSONObject CreateEvent(string name)
	{
		var json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("event", name);
		return json;
	}

	/// <summary>
	/// Builds the one-value form, so TrackLevelReached(7) gives {"event":"LevelReached","level":7}.
	/// </summary>
	private static JSONObject CreateEvent(string name, string field, int value)
	{
		var json = CreateEvent(name);
		json.AddField(field, value);
		return json;
	}

	private static void Send(JSONObject eventData)
	{
		// The GameServer singleton must be set up before any milestone is tracked.
		GameServer.Instance.TrackEvent(eventData);
	}
}
