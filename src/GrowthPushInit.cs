/*
 * On Awake, initializes the GrowthPush client for the production environment and then requests a
 * push device token with a sender ID.
 */
using UnityEngine;

namespace Minerel
{
	public class GrowthPushInit : MonoBehaviour
	{
		void Awake()
		{
			// 初期化処理
			GrowthPush.GetInstance().Initialize("YOUR_GROWTHPUSH_APPLICATION_ID", "YOUR_GROWTHPUSH_CREDENTIAL_ID", GrowthPush.Environment.Production);
			// GCM の端末登録ID取得要求
			GrowthPush.GetInstance().RequestDeviceToken("YOUR_GCM_SENDER_ID");
		}
	}
}
