/*
 * Lets subclasses switch the inherited localization key and reapply the text in one call.
 */
using Minerel.GUI;

namespace Minerel.Scene.MatchResult
{
	public class MatchResultLocalizeText : LocalizeText
	{
		protected void SetLocalizeTextKey(string key)
		{
			this.key = key;
			this.Apply();
		}
	}
}
