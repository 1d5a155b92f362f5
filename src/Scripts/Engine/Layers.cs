/// <summary>
/// Physics layer numbers. Each value must be 0–31 to fit the 32-entry mask table in FPhysicsLayers.
/// </summary>
public enum Layers
{
	Default = 0,
}
