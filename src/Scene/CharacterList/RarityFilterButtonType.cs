/*
 * Closes the generic ButtonType over Model.RarityEnum for rarity filter buttons.
 */
namespace Minerel.Scene.CharacterList
{
	public class RarityFilterButtonType : ButtonType<Model.RarityEnum>
	{
	}
}
