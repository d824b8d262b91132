namespace Minerel.Scene.CharacterList
{
	/// <summary>
	/// The status sort key of the character list, taken after the main key. Saved as its integer
	/// value, 0 (None) being the default.
	/// </summary>
	public enum SortByOption
	{
		None,
		Meet,
		Power,
		Agility,
		Defence,
		BallSpeed,
		Control,
		Stamina,
	}
}
