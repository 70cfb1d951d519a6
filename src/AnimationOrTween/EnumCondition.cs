namespace AnimationOrTween
{
	/// <summary>
	/// The tween style the button will use
	/// </summary>
	public enum Trigger
	{
		/// <summary>
		/// Hover, press, activate and select each have a base trigger plus True and False variants
		/// for either state.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
	
	/// <summary>
	/// Which direction to animate the tweens
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// The sign gives the play direction, and Toggle at 0 flips the current direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
	
	/// <summary>
	/// The condition which will cause the object to be enabled
	/// </summary>
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
	
	/// <summary>
	/// The condition which will cause the object to be disabled
	/// </summary>
	public enum DisableCondition
	{
		/// <summary>
		/// The sign matches Direction: -1 disables after a reverse play and 1 after a forward play.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
