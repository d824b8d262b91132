/*
 * Logs and then starts the Partytrack SDK with a fixed app ID and key through a public static
 * method.
 */
using UnityEngine;

public class PartyTrackSetup : MonoBehaviour
{
	public static void Start ()
	{
        Debug.Log("PartyTrackSetup.Start()");

		int appId = 0;
		string appKey = "YOUR_PARTYTRACK_APP_KEY";

        Debug.Log("PartyTrack start app_id:" + appId);
        Partytrack.start(appId, appKey);
	}
}
