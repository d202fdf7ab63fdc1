/// <summary>
/// Player states under the names the HUD buttons use, as the ints Player.switchState takes.
/// </summary>
public static class GlobalVar
{
	public static class State_Player
	{
		/// <summary>Stopped on the track.</summary>
		public const int moveFreeze = (int)Player.State.STATIONING;
		/// <summary>Riding again.</summary>
		public const int GoingUp = (int)Player.State.RIDE;
	}
}

/// <summary>
/// The state in which a crash has immobilised the player for good: the fail photo is taken then.
/// </summary>
public static class PlayerState
{
	public const int IMMOBILIZED = (int)Player.State.MORT;
}
