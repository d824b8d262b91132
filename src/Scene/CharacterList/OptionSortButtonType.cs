/*
 * Closes the generic ButtonType over SortByOption for option sort buttons.
 */
namespace Minerel.Scene.CharacterList
{
	public class OptionSortButtonType : ButtonType<SortByOption>
	{
	}
}
