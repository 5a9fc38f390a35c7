using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Play direction.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are negatives of each other and Toggle is zero.
		/// </summary>
		Reverse	 = -1,
		Toggle	 = 0,
		Forward	 = 1,
	}

	/// <summary>
	/// When disabled, the animation can either do nothing, reset its time back to the start (zero) and disable itself, or reset its time and then start playing in the reverse.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// These values line up with Direction: -1 for reverse and 1 for forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward	= 1,
	}

	/// <summary>
	/// When enabled, the animation can do nothing or begin playing from the start or end.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing		= 0,
		EnableThenPlay	= 1,
	}
}
