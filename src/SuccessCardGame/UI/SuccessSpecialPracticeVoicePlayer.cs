/*
 * Chooses whose voice profile plays a named voice line. A positive override set by
 * OverrideProfileId wins; outside special practice the fixed default profile is used; during
 * special practice the partner's character profile is used. Any exception is logged as a warning
 * and as an exception and is never rethrown, so a voice failure does not break the caller.
 */
using UnityEngine;

namespace Minerel.SuccessCardGame.UI
{
	using Manager;
	
	public class SuccessSpecialPracticeVoicePlayer : MonoBehaviour
	{
		private int _overrideProfileId = 0;
		
		private const int DefaultProfileId = 0x1;
		
		public void PlaySpecialPracticePartnerVoiceProfile(string voiceName)
		{
			try
			{
				// 数値はprofileIdで、サクセス場にいるキャラのIDを返してくれる。
				// 基本的にはプレイヤー自身だが、特別強化練習中は対戦相手になる
				// なお、声優が切り替わる挙動にしているため、各プレイヤーの声優をちゃんと設定しておくこと
				
				if(_overrideProfileId > 0)
				{
					Debug.LogFormat("PlaySpecialPracticePartnerVoiceProfile overrided! {0},{1}", _overrideProfileId, voiceName);
					AudioManager.I.PlayVoiceProfile(_overrideProfileId, voiceName);
					return;
				}
				else
				{
					if(SuccessCardManager.I.IsSpecialPracticeMode == false)
					{
						AudioManager.I.PlayVoiceProfile(DefaultProfileId, voiceName);
						return;
					}

					var partner = SuccessCardManager.I.SuccessSpecialPracticePartner;
					var characterProfileId = partner.Model.characterProfileId;
					AudioManager.I.PlayVoiceProfile(characterProfileId, voiceName);
				}
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("[SuccessSpecialPracticeVoicePlayer]" + e.Message);
				Debug.LogException(e);
			}
		}

		public void OverrideProfileId(int profileId)
		{
			_overrideProfileId = profileId;
		}
	}
}
