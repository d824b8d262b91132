namespace Minerel.Scene.CharacterList
{
	/// <summary>
	/// The main sort key of the character list. Saved as its integer value, 0 (Rarity) being the
	/// default.
	/// </summary>
	public enum SortByCommon
	{
		Rarity,
		Level,
		Element,
		SkillGrade,
		LimitExcess,
		DefenceSuitability,
		Character,
		NewArrival,
		WillPower,
		Durability,
	}
}
