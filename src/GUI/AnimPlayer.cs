using UnityEngine;
using System;
using System.Collections.Generic;

// This class plays animations by using its key list.
// Each key animates one object, starting after its own delay,
// and the player ends when all of its keys have ended.

// Animated Object can play these types of animation
// 0: None
// 1: Move
// 2: Move (Left/Top/Right/Bottom)
// 3: Move (Anchor)
// 4: Scale
// 5: Rotation
// 6: Color
namespace Minerel.GUI
{
	public class AnimPlayer :  MonoBehaviour
	{
		public enum eANIMTYPE
		{
			NONE = 0,
			MOVE = 1,			// For object in World of 3d, or sprite.
			MOVE_LEFTTOPRIGHTBOTTOM = 2,
			MOVE_ANCHOR = 3,
			SCALE = 4,
			ROTATION = 5,
			COLOR = 6,
			MAX = 7
		}

		public enum eEASETYPE
		{
			EASE_IN = 0,
			EASE_OUT = 1,
		}

		// -----------------------------------
		// Private variables:
		private bool  isPlaying = false; // Should be set to true when playing animation;
		private int   endCount = 0;
		
		// Public variables for editor.
		public List<AnimPlayerChunk> animKeys = new List<AnimPlayerChunk>();


		/// <summary>
		/// Runs every frame, but keys are only advanced while playing. endCount is rebuilt from
		/// zero on each frame.
		/// </summary>
		public void Update()
		{
			endCount = 0;
			
			if (isPlaying)
			{
				// Of course update animation.
				for (int i=0; i<animKeys.Count; i++)
				{
					animKeys[i].MainUpdate();
					
					if (animKeys[i].IsEnd())
					{
						++endCount;
					}
				}
			}

			// While playing, this holds once every key is IDLE. On the next frame endCount stays
			// 0, so with at least one key the end callback fires once per play. With an empty key
			// list, 0 >= 0 holds on every frame and the callback runs each frame.
			if (endCount >= animKeys.Count)	// It IS end.
			{
				isPlaying = false;
			
				if (callbackOnEnd != null)
				{
					callbackOnEnd();
				}
			}
		}

		// ------------------------------------
		private List<AnimPlayerChunk> CollectFirstKeyForAllObjects(eANIMTYPE eType)
		{
			List<GameObject> tempObj = new List<GameObject>();
			List<int> tempIndex = new List<int>();
			
			for (int i=0; i<animKeys.Count; i++)
			{
				// Skip keys without an object.
				if (animKeys[i].theObject != null)
				{
					// Only keys of the requested type.
					if (animKeys[i].animType == eType)
					{
						// Matches by object, so several keys on the same GameObject collapse into
						// one entry.
						GameObject workingObject = tempObj.Find( (GameObject go) => { return (go == animKeys[i].theObject); });
						if (workingObject == null)	// The game object has not been selected.
						{
							tempObj.Add(animKeys[i].theObject);
							tempIndex.Add(i);
						}
						else
						{
							// We have a game object in here. Then compare the delay variables.
							int workingIndex = tempObj.IndexOf(workingObject);
							AnimPlayerChunk otherKey = animKeys[tempIndex[workingIndex]];
							
							// A strictly smaller delay wins, so on equal delays the key listed
							// first is kept.
							if (animKeys[i].animDelay < otherKey.animDelay)
							{
								tempIndex[workingIndex] = i;
							}
						}
					}
				}
			}

			// Collect animKeys from their indexes.
			List<AnimPlayerChunk> result = new List<AnimPlayerChunk>();
			for (int i=0; i<tempIndex.Count; i++)
			{
				result.Add(animKeys[tempIndex[i]]);
			}
			
			// Ok, clean temp variables.
			tempObj.Clear();
			tempIndex.Clear();
			
			// Return something.
			return result;
		}

		public void InitFirstFrame( int sKeyIndex )
		{
			if (sKeyIndex >= 0 && sKeyIndex < animKeys.Count && animKeys[sKeyIndex] != null)
			{
				animKeys[sKeyIndex].InitFirstFrame();
			}
		}

		// For each animation type, initializes the first frame of the
		// key with the smallest delay of every animated object.
		public void InitFirstFrameForAllObject()
		{
			// Walks every type value from NONE to COLOR. NONE keys are collected, but their
			// InitFirstFrame does nothing.
			for (int i=0; i<(int)eANIMTYPE.MAX; i++)
			{
				List<AnimPlayerChunk> temp = CollectFirstKeyForAllObjects((eANIMTYPE)i);
				for (int j=0; j<temp.Count; j++)
				{
					if (temp[j] != null)
					{
						temp[j].InitFirstFrame();
					}
				}
			}
		}

		// Function which starts playing animation.
		public void PlayAll()
		{
			// Ignored while already playing. Keys that are not IDLE would ignore Play anyway.
			if (isPlaying == false)
			{
				isPlaying = true;
				for (int i=0; i<animKeys.Count; i++)
				{
					animKeys[i].Play();
				}
			}
		}

		// Sets Callback on target key.
		public void SetOnEnterTween( int sKeyIndex, System.Action pFunc )
		{
			if (sKeyIndex >= 0 && sKeyIndex < animKeys.Count && animKeys[sKeyIndex] != null)
			{
				animKeys[sKeyIndex].OnEnterTween( pFunc );
			}
		}
		
		public void SetOnEndTween( int sKeyIndex, System.Action pFunc )
		{
			if (sKeyIndex >= 0 && sKeyIndex < animKeys.Count && animKeys[sKeyIndex] != null)
			{
				animKeys[sKeyIndex].OnEndTween( pFunc );
			}
		}

		/// <summary>
		/// Only one end callback is kept; setting it again replaces the earlier one.
		/// </summary>
		private System.Action callbackOnEnd = null;
		
		public void SetOnEndAll( System.Action pFunc )
		{
			callbackOnEnd = pFunc;
		}

		// Function which querries whether this animplayer is currently playing or not.
		// If the animplayer has ended, then return true. otherwise return false.
		// This one should always return false until all of keys are end.
		public bool IsEnd()
		{
			return (isPlaying == false);
		}
	};
}
