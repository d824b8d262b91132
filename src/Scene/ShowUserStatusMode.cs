/*
 * On start, it bundles a user request and a characters request into one task list and hands the
 * list to the network manager in a single Connect call.
 */
using System.Collections.Generic;
using Minerel.Network;
using UnityEngine;

namespace Minerel.Scene {
	public class ShowUserStatusMode : MonoBehaviour {
		[SerializeField] UserStatus userStatus = null;
		[SerializeField] FavoriteCharacter favariteCharacter = null;

		void Start() {
			var userTask = new UserTask();
			var charactersTask = new CharactersTask();

			var taskInfo = new Manager.NetworkManager.TaskListInfo(new List<ApiTask> { userTask, charactersTask });
			Manager.NetworkManager.I.Connect(taskInfo);
		}
	}
}
