/// <summary>
/// Holds the player's profile for the run. It is made on first use and lives in memory: nothing
/// loads or saves it, and it is never replaced, so the bindings made from Current stay valid.
/// </summary>
public class PlayerProfileManager
{
	static PlayerProfileManager instance;

	public static PlayerProfileManager Instance
	{
		get
		{
			if (instance == null)
				instance = new PlayerProfileManager();
			return instance;
		}
	}

	public PlayerProfile Current { get; private set; }

	PlayerProfileManager()
	{
		Current = new PlayerProfile("default");
	}
}
