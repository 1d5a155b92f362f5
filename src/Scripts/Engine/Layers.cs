// The physics layers the game casts against (Unity layer numbers).
public enum Layers
{
	Default = 0,
}
