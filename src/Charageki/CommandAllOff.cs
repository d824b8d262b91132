/*
 * Registers an "allOff" script command that clears what the scene is showing. Under the manager's
 * root object, it destroys every child whose name is not a known canvas, camera or event system
 * name. It then has the main scene component inactivate its objects and empties the base object
 * inside each kept canvas. Next it strips the frame canvas down to its two named objects. Music,
 * sound effects and voice are stopped last, even when the manager does not exist.
 */
using UnityEngine;
using Minerel.Manager;
using System.Collections.Generic;
using Minerel.Scene;

namespace Minerel.Charageki
{
	public class CommandAllOff : MonoBehaviour
	{
		void Start()
		{
			Register(ScriptVM.GetInstance());
		}

		public void Register(ScriptVM vm)
		{
			// The arguments and skip flag are ignored, so every call runs the same cleanup.
			vm.AddCommand("allOff", (string[] args, Program isskip) => { this.ExecutePrefab(); });
		}


		public void ExecutePrefab()
		{
			// Every eBASEID canvas name plus the camera and event system names; root children with
			// these names are kept.
			List<string> protectUIList = new List<string>();
			for (int index = 0; index < (int)CommonDef.eBASEID.MAX; index++)
			{
				protectUIList.Add(CommonDef.GetCanvasName((CommonDef.eBASEID)index));
			}
			protectUIList.Add("EffectedCamera");
			protectUIList.Add("MainCamera");
			protectUIList.Add("UICamera");
			protectUIList.Add("EventSystem");


			if (CharagekiManager.I != null)
			{
				GameObject rootObject = CharagekiManager.I.rootObject;
				List<GameObject> deleteTarget = new List<GameObject>();
				if (rootObject != null)
				{
					List<GameObject> unlistedDestory = new List<GameObject>();
					for (int index = 0; index < rootObject.transform.childCount; index++)
					{
						Transform rootChild = rootObject.transform.GetChild(index);
						bool unlistedFlg = true;
						for (int lockNum = 0; lockNum < protectUIList.Count; lockNum++)
						{
							if (rootChild.name == protectUIList[lockNum])
							{
								unlistedFlg = false;
								break;
							}

						}
						// A child named as a canvas is kept and also queued, so its base object
						// can be emptied in the second pass.
						for (int baseId = 0; baseId < (int)CommonDef.eBASEID.MAX; baseId++)
						{
							if (rootChild.name == CommonDef.GetCanvasName((CommonDef.eBASEID)baseId))
							{
								deleteTarget.Add(rootChild.gameObject);
							}
						}

						if (unlistedFlg)
						{
							unlistedDestory.Add(rootChild.gameObject);
						}
					}
					for (int index = 0; index < unlistedDestory.Count; index++)
					{
						Object.Destroy(unlistedDestory[index]);
					}
					unlistedDestory.Clear();

					//隠す
					CharagekiMainScene chubMain = rootObject.GetComponent<CharagekiMainScene>();
					// The surviving protected children stay in place, and the scene component on
					// the root is asked to inactivate its objects.
					chubMain.InactivateAllObjects();
				}
				// Inside each kept canvas, any child named as an eBASEID base object is selected.
				// Its children are destroyed, but the base object itself stays.
				List<GameObject> destroyTarget = new List<GameObject>();
				for (int index = 0; index < deleteTarget.Count; index++)
				{
					for (int childIndex = 0; childIndex < deleteTarget[index].transform.childCount; childIndex++)
					{
						Transform canvasChild = deleteTarget[index].transform.GetChild(childIndex);
						for (int baseId = 0; baseId < (int)CommonDef.eBASEID.MAX; baseId++)
						{
							if (canvasChild.name == CommonDef.GetBaseObjectName((CommonDef.eBASEID)baseId))
							{
								destroyTarget.Add(canvasChild.gameObject);
							}
						}
					}
				}
				deleteTarget.Clear();
				for (int index = 0; index < destroyTarget.Count; index++)
				{
					List<GameObject> destroyList = new List<GameObject>();
					for (int childIndex = 0; childIndex < destroyTarget[index].transform.childCount; childIndex++)
					{
						Transform destroyChild = destroyTarget[index].transform.GetChild(childIndex);
						destroyList.Add(destroyChild.gameObject);
					}
					for (int childIndex = 0; childIndex < destroyList.Count; childIndex++)
					{
						Object.Destroy(destroyList[childIndex]);
					}
					destroyList.Clear();
				}
				destroyTarget.Clear();

				// The frame canvas is found by name rather than through the root, so its contents
				// are cleared wherever it sits.
				GameObject statusCanvas = CommonDef.GameObjectFind(CommonDef.GetCanvasName(CommonDef.eBASEID.FRAME));
				if (statusCanvas != null)
				{
					// Passing true includes inactive descendants, and the result also contains the
					// canvas's own transform.
					Transform[] destroyParts = statusCanvas.GetComponentsInChildren<Transform>(true);
					if (destroyParts != null)
					{
						foreach (Transform ary in destroyParts)
						{
							// Only objects named as the frame canvas or frame base object survive;
							// any other descendant at any depth is destroyed.
							if (ary.gameObject.name == CommonDef.GetCanvasName(CommonDef.eBASEID.FRAME) || ary.gameObject.name == CommonDef.GetBaseObjectName(CommonDef.eBASEID.FRAME))
							{
								continue;
							}
							Object.Destroy(ary.gameObject);
						}
					}
				}
			}
			protectUIList.Clear();

			AudioManager.I.StopBgm();
			AudioManager.I.StopSe();
			AudioManager.I.StopVoice();
		}
	}
}
