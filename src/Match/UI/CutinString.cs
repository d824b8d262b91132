/*
 * Shows one of eight result labels over the match: home run, triple, double, single, out, safe,
 * nice pitch or strike out. Awake instantiates each label's prefab under this object and hides it.
 * The current type is chosen by SetType, SetAtBatResult or SetOutOrSafe; Display activates the
 * matching label and Reset hides them all. StartAnimation displays the label, then after one
 * second resets and runs the callback. The type is kept across displays until a setter changes it.
 */
using UnityEngine;
using UniRx;
using Minerel.Manager;

namespace Minerel.Match.UI
{
	public class CutinString : MonoBehaviour
	{
		/// <summary>
		/// None has no label; Display shows nothing for it.
		/// </summary>
		public enum Type
		{
			None,
			HomeRun,
			Triple,
			Double,
			Single,
			Out,
			Safe,
			NicePitch,
			StrikeOut,
		}

		private GameObject homerunObj;
		private GameObject tripleObj;
		private GameObject doubleObj;
		private GameObject singleObj;
		private GameObject outObj;
		private GameObject safeObj;
		private GameObject nicePitchObj;
		private GameObject strikeOutObj;
		/// <summary>
		/// Starts as None, so Display before any setter shows nothing.
		/// </summary>
		private Type type;

		void Awake()
		{
			GameObject homerunPrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchStrHomerun");
			homerunObj = Instantiate(homerunPrefab, transform, false) as GameObject;
			homerunObj.SetActive(false);

			GameObject triplePrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchStr3Base");
			tripleObj = Instantiate(triplePrefab, transform, false) as GameObject;
			tripleObj.SetActive(false);

			GameObject doublePrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchStr2Base");
			doubleObj = Instantiate(doublePrefab, transform, false) as GameObject;
			doubleObj.SetActive(false);

			GameObject singlePrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchStrHit");
			singleObj = Instantiate(singlePrefab, transform, false) as GameObject;
			singleObj.SetActive(false);

			GameObject outPrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchStrOut");
			outObj = Instantiate(outPrefab, transform, false) as GameObject;
			outObj.SetActive(false);

			GameObject safePrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchStrSafe");
			safeObj = Instantiate(safePrefab, transform, false) as GameObject;
			safeObj.SetActive(false);

			GameObject nicePitchPrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchStrNicePitching");
			nicePitchObj = Instantiate(nicePitchPrefab, transform, false) as GameObject;
			nicePitchObj.SetActive(false);

			GameObject strikeOutPrefab = ResourceManager.I.LoadObject<GameObject>("AnimationPrefabs/Match/PreMatchStrStrikeOut");
			strikeOutObj = Instantiate(strikeOutPrefab, transform, false) as GameObject;
			strikeOutObj.SetActive(false);
		}

		public void SetActive(bool val)
		{
			gameObject.SetActive(val);
		}

		public void SetType(Type type)
		{
			this.type = type;
		}

		public void SetAtBatResult(int result)
		{
			// A result matching none of the shared constants leaves the previous type unchanged.
			if(result == SharedConstants.I.match.liveResult.hit)
			{
				type = Type.Single;
			}
			else if(result == SharedConstants.I.match.liveResult.twoBaseHit)
			{
				type = Type.Double;
			}
			else if(result == SharedConstants.I.match.liveResult.threeBaseHit)
			{
				type = Type.Triple;
			}
			else if(result == SharedConstants.I.match.liveResult.homerun)
			{
				type = Type.HomeRun;
			}
			else if(result == SharedConstants.I.match.liveResult.defencedOut)
			{
				// Both fielded outs and strikeouts map to NicePitch, so the StrikeOut label is
				// reached only through SetType.
				type = Type.NicePitch;
			}
			else if(result == SharedConstants.I.match.liveResult.strikeout)
			{
				type = Type.NicePitch;
			}
		}

		public void SetOutOrSafe(bool isOut)
		{
			if(isOut)
			{
				type = Type.Out;
			}
			else
			{
				type = Type.Safe;
			}
		}


		public void Display()
		{
			// Display only activates a label and hides none, so two calls with different types
			// without Reset leave both labels visible.
			switch(type)
			{
				case Type.HomeRun:
					homerunObj.SetActive(true);
					break;
				case Type.Triple:
					tripleObj.SetActive(true);
					break;
				case Type.Double:
					doubleObj.SetActive(true);
					break;
				case Type.Single:
					singleObj.SetActive(true);
					break;
				case Type.Out:
					outObj.SetActive(true);
					break;
				case Type.Safe:
					safeObj.SetActive(true);
					break;
				case Type.NicePitch:
					nicePitchObj.SetActive(true);
					break;
				case Type.StrikeOut:
					strikeOutObj.SetActive(true);
					break;
				default:

					break;
			}
		}

		public void StartAnimation(System.Action callback = null)
		{
			Display();
			// The one-second timer is tied to this component by AddTo; if the component is
			// destroyed first, neither the reset nor the callback runs.
			Observable.Timer(System.TimeSpan.FromSeconds(1.0f))
				.Subscribe(_ => {
					Reset();
					if(callback != null)
					{
						callback();
					}
				})
				.AddTo(this);
		}

		public void Reset()
		{
			// Hides every label whatever the current type, but leaves the type itself set.
			homerunObj.SetActive(false);
			tripleObj.SetActive(false);
			doubleObj.SetActive(false);
			singleObj.SetActive(false);
			outObj.SetActive(false);
			safeObj.SetActive(false);
			nicePitchObj.SetActive(false);
			strikeOutObj.SetActive(false);
		}
	}
}
