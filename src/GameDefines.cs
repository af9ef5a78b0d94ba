/// <summary>
/// Four booster kinds; by index, each lasts 30 s with a 120 s cooldown.
/// </summary>
public enum BoosterType
{
	Tapx10,
	Damagex2,
	Goldx2,
	Speedx2
}

public class GameDefines
{
	public static readonly float[] BOOSTER_DURATIONS = { 30f, 30f, 30f, 30f };
	public static readonly float[] BOOSTER_COOLDOWNS = { 120f, 120f, 120f, 120f };
}
