/*
 * Closes the generic ButtonType over Model.Enum.Element for element filter buttons.
 */
namespace Minerel.Scene.CharacterList
{
	public class ElementFilterButtonType : ButtonType<Model.Enum.Element>
	{
	}
}
