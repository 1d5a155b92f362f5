// Stand-in for NGUI's AnimationOrTween enums: how ActiveAnimation plays, enables and disables.
namespace AnimationOrTween
{
	public enum Direction
	{
		Forward = 1
	}

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay
	}

	public enum DisableCondition
	{
		DoNotDisable,
		DisableAfterForward
	}
}
