// Stand-in for Prime31's FacebookSessionDefaultAudience: who sees what the game publishes.
public enum FacebookSessionDefaultAudience
{
	Friends
}
