/*
 * Binds a SortByCommon value to a button for the sort dialog.
 */
namespace Minerel.Scene.CharacterList
{
	public class CommonSortButtonType : ButtonType<SortByCommon>
	{
		public CommonSortButtonType()
		{
		}
	}
}
