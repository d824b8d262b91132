/*
 * Drives one serializable animation key through an IDLE, DELAY and TWEEN cycle, advanced by one
 * MainUpdate call per frame from its owner. Play measures the direction and length from tweenFrom
 * to tweenTo (swapped when isReverse) and resets progress. InitFirstFrame snaps the object to the
 * start value, either inside Play when there is no delay or when the delay runs out. Each TWEEN
 * frame turns elapsed time into eased progress from 0 to 1, multiplies it by the length and
 * applies only the change since the previous frame to position, rect offsets, anchored position,
 * scale, rotation or Image color. One callback fires on entering the tween and another on
 * returning to IDLE.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Minerel.GUI
{
	/// <summary>
	/// Being Serializable lets Unity store these public fields, so keys can be edited as list
	/// entries in the inspector.
	/// </summary>
	[Serializable]
	public class AnimPlayerChunk
	{
		
		// ------------------------------------
		// Variables related to editor.
		public GameObject theObject = null;
		/// <summary>
		/// Picks which Init and MainUpdate pair runs; with NONE the key still passes through delay
		/// and tween states but changes nothing on the object.
		/// </summary>
		public AnimPlayer.eANIMTYPE animType = AnimPlayer.eANIMTYPE.NONE;
		
		/// <summary>
		/// Length of the tween in seconds; zero or less makes TweenEase return 1, so the whole
		/// change is applied on the first TWEEN frame and the key ends there.
		/// </summary>
		public float animDuration = 0.0f;
		/// <summary>
		/// Exponent of the easing curve; TweenEase raises anything below 1 up to 1, which gives
		/// linear progress, while 2 with EASE_IN gives 0.25 at half time.
		/// </summary>
		public float animEase = 1.0f;
		public AnimPlayer.eEASETYPE easeType = AnimPlayer.eEASETYPE.EASE_IN;
		
		/// <summary>
		/// When set, the key starts at tweenTo and moves toward tweenFrom.
		/// </summary>
		public bool isReverse = false;
		
		public Vector4 tweenFrom = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);		// Vector4 includes vector3 simply as (x,y,z) and w. w stands for alpha value for color.
		public Vector4 tweenTo = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);		// So, you can set tween value as 'vector3 or col' using just one datum.
		
		/// <summary>
		/// Seconds spent in DELAY before the tween starts.
		/// </summary>
		public float animDelay = 0.0f;

		/// <summary>
		/// Sums Time.deltaTime while in DELAY; it is reset when the delay ends or the object is
		/// lost.
		/// </summary>
		private float delayCounter = 0.0f;

		// ---------------------------------------------------------------
		private enum eSTATE
		{
			IDLE = 0,
			DELAY = 1,
			TWEEN = 2
		}

		// Variables not exposed to editor.
		private float timeNow = 0.0f;
		/// <summary>
		/// IsEnd reports true only while this is IDLE.
		/// </summary>
		private eSTATE thisState = eSTATE.IDLE;
		private eSTATE thisStatePrev = eSTATE.IDLE;
		/// <summary>
		/// Unit vector, in four components, from the start value to the end value.
		/// </summary>
		private Vector4 tweenDir = Vector4.one;
		/// <summary>
		/// Full length of the path; from (0,0,0,0) to (3,4,0,0) it is 5. Because tweenDir and
		/// tweenDist come from the same vector, the summed steps add up to exactly the difference
		/// on each component.
		/// </summary>
		private float tweenDist = 0.0f;
		/// <summary>
		/// Distance already applied to the object; Play resets it to 0 so each run starts fresh.
		/// </summary>
		private float distPrev = 0.0f;
		
		private Action cbFuncOnTween = null;
		private Action cbFuncOnEnd = null;

		// ------------------------------------------
		// Function : Update -> MainUpdate
		public void MainUpdate()
		{
			// A key whose object is gone is forced back to IDLE and fires its end callback once,
			// so an owner that waits on IsEnd can still finish.
			if (theObject == null)
			{
				if (thisState != eSTATE.IDLE)
				{
					delayCounter = 0.0f;
					timeNow = 0.0f;
					thisState = eSTATE.IDLE;

					if (cbFuncOnEnd != null)
					{
						cbFuncOnEnd();
					}
				}
				return;
			}
			
			// Update State.
			eSTATE stateTemp = thisState;

			if (thisState == eSTATE.IDLE)
			{
			}
			// If current state is 'delay', let's wait during delaytime and if then move to next state.
			else if (thisState == eSTATE.DELAY)
			{
				// The check comes before the add, so the delay ends on the first frame after the
				// counter reaches animDelay; even with animDelay 0 the DELAY state lasts one
				// frame.
				if (delayCounter < animDelay)
				{
					delayCounter += Time.deltaTime;
				}
				else
				{
					delayCounter = 0.0f;
					thisState = eSTATE.TWEEN;
				
					// If current animChunk has delayed, then initialize first frame of this object.
					if (animDelay > 0.0f)
					{
						// With a positive delay the start value is applied only now, so the object
						// keeps its current look while waiting.
						InitFirstFrame();
					}

					if (cbFuncOnTween != null)
					{
						cbFuncOnTween();
					}
				}
			}
			// If current state is 'tween', these codes below will be activated.
			else if (thisState == eSTATE.TWEEN)
			{
				// timeNow is read before this frame's deltaTime is added, so the first TWEEN frame
				// has progress 0 and moves nothing.
				float tweenNow = TweenEase(timeNow, animDuration, animEase, easeType);
				float dist = tweenNow * tweenDist;
				// Only the increment is applied; with duration 1, linear ease and length 10, going
				// from timeNow 0.3 to 0.5 gives dist 3 then 5, so this frame moves 2.
				float movement = dist - distPrev;
				
				// Moving direction should be normalized.
				// And animType determines type of animation.
				// 1. Move
				if (animType == AnimPlayer.eANIMTYPE.MOVE)
				{
					MainUpdateMove( movement );
				}
				// 4. Scale
				else if (animType == AnimPlayer.eANIMTYPE.SCALE)
				{
					MainUpdateScale( movement );
				}
				// 3. Move (Anchor)
				else if (animType == AnimPlayer.eANIMTYPE.MOVE_ANCHOR)
				{
					MainUpdateMoveAnchor( movement );
				}
				// 2. Move (Left/Top/Right/Bottom)
				else if (animType == AnimPlayer.eANIMTYPE.MOVE_LEFTTOPRIGHTBOTTOM)
				{
					MainUpdateMoveLeftTop( movement );
				}
				// 5. Rotation
				else if (animType == AnimPlayer.eANIMTYPE.ROTATION)
				{
					MainUpdateRot( movement );
				}
				// 6. Color
				else if (animType == AnimPlayer.eANIMTYPE.COLOR)
				{
					MainUpdateColor( movement );
				}

				// Must be stored after applying, or the next frame would apply the same distance
				// again.
				distPrev = dist;		// Remember previous distance.
				timeNow += Time.deltaTime;	// Time has been accumulated.
				
				// Once timeNow reaches animDuration the clamp in TweenEase makes progress exactly
				// 1, so the last frame lands on the full distance.
				if (tweenNow >= 1.0f)	// It's end.
				{
					timeNow = 0.0f;
					thisState = eSTATE.IDLE;
					
					if (cbFuncOnEnd != null)
					{
						cbFuncOnEnd();
					}
				}
			}
			
			// Remember previous state.
			thisStatePrev = stateTemp;
		}


		// ------------------------------------------------
		// Move
		// ------------------------------------------------
		private Vector3 Vec4To3( Vector4 vVec )
		{
			return new Vector3( vVec.x, vVec.y, vVec.z );
		}

		private Color Vec4ToColor( Vector4 vVec )
		{
			return new Color( vVec.x, vVec.y, vVec.z, vVec.w );
		}
		
		private Vector4 ColorToVec4( Color col )
		{
			return new Vector4( col.r, col.g, col.b, col.a );
		}

		/// <summary>
		/// Only x, y and z of the direction move the object; w is ignored.
		/// </summary>
		public void MainUpdateMove( float fMovementLength )
		{
			Vector3 movementVec3 = Vec4To3( tweenDir );
			theObject.transform.localPosition += movementVec3 * fMovementLength;
		}
		
		public void InitMove()
		{
			if (theObject != null)
			{
				if (isReverse)
				{
					theObject.transform.localPosition = Vec4To3( tweenTo );
				}
				else
				{
					theObject.transform.localPosition = Vec4To3( tweenFrom );
				}
			}
		}

		/// <summary>
		/// The four components map to edges as x left, y top, z right, w bottom; offsetMin takes
		/// left and bottom, and offsetMax takes the negated right and top.
		/// </summary>
		public void MainUpdateMoveLeftTop( float fMovementLength )
		{
			// Objects without a RectTransform are left unchanged.
			RectTransform myRectTransform = theObject.GetComponent<RectTransform>();
			if (myRectTransform != null)
			{
				Vector2 curOffsetMin = myRectTransform.offsetMin;
				Vector2 curOffsetMax = myRectTransform.offsetMax;
				
				myRectTransform.offsetMin = curOffsetMin + new Vector2( tweenDir.x * fMovementLength, tweenDir.w * fMovementLength );
				myRectTransform.offsetMax = curOffsetMax - new Vector2( tweenDir.z * fMovementLength, tweenDir.y * fMovementLength );
			}
		}
		
		public void InitMoveLeftTop()
		{
			if (theObject != null)
			{
				RectTransform myRectTransform = theObject.GetComponent<RectTransform>();
				if (myRectTransform != null)
				{
					if (isReverse)
					{
						myRectTransform.offsetMin = new Vector2( tweenTo.x, tweenTo.w );
						myRectTransform.offsetMax = new Vector2( -tweenTo.z, -tweenTo.y );
					}
					else
					{
						myRectTransform.offsetMin = new Vector2( tweenFrom.x, tweenFrom.w );
						myRectTransform.offsetMax = new Vector2( -tweenFrom.z, -tweenFrom.y );
					}
				}
			}
		}

		// ------------------------------------------------
		public void MainUpdateMoveAnchor( float fMovementLength )
		{
			RectTransform myRectTransform = theObject.GetComponent<RectTransform>();
			if (myRectTransform != null)
			{
				Vector2 curAnchoredPosition = myRectTransform.anchoredPosition;
				// Only x and y of the direction change the anchored position.
				myRectTransform.anchoredPosition = curAnchoredPosition + new Vector2( tweenDir.x * fMovementLength, tweenDir.y * fMovementLength );
			}
		}
		
		public void InitMoveAnchor()
		{
			if (theObject != null)
			{
				RectTransform myRectTransform = theObject.GetComponent<RectTransform>();
				if (myRectTransform != null)
				{
					if (isReverse)
					{
						myRectTransform.anchoredPosition = new Vector2( tweenTo.x, tweenTo.y );
					}
					else
					{
						myRectTransform.anchoredPosition = new Vector2( tweenFrom.x, tweenFrom.y );
					}
				}
			}
		}

		// ------------------------------------------------
		// Scale
		// ------------------------------------------------
		public void MainUpdateScale( float fScaleLength )
		{
			Vector3 scaleVec3 = Vec4To3( tweenDir );
			// Adds the scale increment to the current local scale.
			theObject.transform.localScale += scaleVec3 * fScaleLength;
		}
		
		public void InitScale()
		{
			if (theObject != null)
			{
				if (isReverse)
				{
					theObject.transform.localScale = Vec4To3( tweenTo );
				}
				else
				{
					theObject.transform.localScale = Vec4To3( tweenFrom );
				}
			}
		}

		// ------------------------------------------------
		// Rotation
		// ------------------------------------------------
		public void MainUpdateRot( float fRotLength )
		{
			Vector3 rotVec3 = Vec4To3( tweenDir );
			// Adds the rotation increment, in degrees, to the local Euler angles.
			theObject.transform.localEulerAngles += rotVec3 * fRotLength;
		}

		public void InitRot()
		{
			if (theObject != null)
			{
				if (isReverse)
				{
					theObject.transform.localEulerAngles = Vec4To3( tweenTo );
				}
				else
				{
					theObject.transform.localEulerAngles = Vec4To3( tweenFrom );
				}
			}
		}

		// ------------------------------------------------
		// Color
		// ------------------------------------------------
		public void MainUpdateColor( float fColLength )
		{
			Image img = theObject.GetComponent<Image>();
			if (img != null)
			{
				Vector4 colVec = ColorToVec4( img.color );
				// All four channels, alpha included, step along the direction.
				colVec = colVec + tweenDir * fColLength;

				img.color = Vec4ToColor( colVec );
			}
		}
		
		public void InitColor()
		{
			if (theObject != null)
			{
				Image img = theObject.GetComponent<Image>();
				if (img != null)
				{
					if (isReverse)
					{
						img.color = Vec4ToColor( tweenTo );
					}
					else
					{
						img.color = Vec4ToColor( tweenFrom );
					}
				}
			}
		}

		// ------------------------------------
		private float TweenEase( float fTimeNow, float fTimeDuration, float fEase, AnimPlayer.eEASETYPE eType )
		{
			// A duration of zero or less means the tween is already complete.
			if (fTimeDuration > 0.0f)
			{
				// Exponents below 1 are raised to 1, so the curve is never steeper at the start
				// than linear for EASE_IN.
				float ease = Mathf.Max( 1.0f, fEase );
				// Time is clamped so progress never goes past 1.
				float t = Mathf.Min( fTimeNow, fTimeDuration );
				
				if (eType == AnimPlayer.eEASETYPE.EASE_IN)
				{
					// Example: at half time with ease 2, (0.5)^2 gives 0.25, slow at first.
					return Mathf.Pow( t / fTimeDuration, ease );
				}
				else	// (eType == AnimPlayer.eEASETYPE.EASE_OUT)
				{
					// Example: at half time with ease 2, 1 - (0.5)^2 gives 0.75, fast at first.
					return 1.0f - Mathf.Pow( 1.0f - (t / fTimeDuration), ease );
				}
			}
			
			return 1.0f;
		}

		/// <summary>
		/// Without the flag the copy starts IDLE with no callbacks; with it, the copy also takes
		/// over the runtime state and the same callback delegates. Both copies refer to the same
		/// GameObject.
		/// </summary>
		public AnimPlayerChunk Copy( bool bAlsoCopyPrivateVars = false )
		{
			AnimPlayerChunk temp = new AnimPlayerChunk();
			
			temp.theObject = theObject;
			temp.animType = animType;
			temp.animDuration = animDuration;
			temp.animEase = animEase;
			temp.easeType = easeType;
			temp.isReverse = isReverse;
			temp.tweenFrom = tweenFrom;
			temp.tweenTo = tweenTo;
			temp.animDelay = animDelay;

			if (bAlsoCopyPrivateVars == true)
			{
				temp.delayCounter = delayCounter;
				temp.timeNow = timeNow;
				temp.thisState = thisState;
				temp.thisStatePrev = thisStatePrev;
				temp.tweenDir = tweenDir;
				temp.tweenDist = tweenDist;
				temp.distPrev = distPrev;
			
				temp.cbFuncOnTween = cbFuncOnTween;
				temp.cbFuncOnEnd = cbFuncOnEnd;
			}

			return temp;
		}

		// ------------------------------------------------
		// External functions (for AnimPlayer.cs)
		// ------------------------------------------------
		public void InitFirstFrame()
		{
			// animType determines type of animation.
			// 1. Move
			if (animType == AnimPlayer.eANIMTYPE.MOVE)
			{
				InitMove();
			}
			// 4. Scale
			else if (animType == AnimPlayer.eANIMTYPE.SCALE)
			{
				InitScale();
			}
			// 3. Move (Anchor)
			else if (animType == AnimPlayer.eANIMTYPE.MOVE_ANCHOR)
			{
				InitMoveAnchor();
			}
			// 2. Move (Left/Top/Right/Bottom)
			else if (animType == AnimPlayer.eANIMTYPE.MOVE_LEFTTOPRIGHTBOTTOM)
			{
				InitMoveLeftTop();
			}
			// 5. Rotation
			else if (animType == AnimPlayer.eANIMTYPE.ROTATION)
			{
				InitRot();
			}
			// 6. Color
			else if (animType == AnimPlayer.eANIMTYPE.COLOR)
			{
				InitColor();
			}
		}
		
		public void Play()
		{
			// Calls made during a delay or tween are ignored; a key can only be restarted once it
			// is back in IDLE.
			if (thisState == eSTATE.IDLE)
			{
				thisState = eSTATE.DELAY;

				// Set direction of tweener.
				if (isReverse)
				{
					// When reversed, the direction points from tweenTo back to tweenFrom.
					tweenDir = (tweenFrom - tweenTo);
					tweenDist = tweenDir.magnitude;
					tweenDir = tweenDir.normalized;

					distPrev = 0.0f;
				}
				else
				{
					tweenDir = (tweenTo - tweenFrom);
					tweenDist = tweenDir.magnitude;
					tweenDir = tweenDir.normalized;
					distPrev = 0.0f;
				}

				if (animDelay <= 0.0f)
				{
					// With no delay the start value is applied now, before the first MainUpdate.
					InitFirstFrame();
				}
			}
		}
		
		public bool IsEnd()
		{
			return (thisState == eSTATE.IDLE);
		}

		public void OnEnterTween( Action pFunc )
		{
			// Each key holds one callback of each kind; a new one replaces the old.
			cbFuncOnTween = pFunc;
		}
		
		public void OnEndTween( Action pFunc )
		{
			cbFuncOnEnd = pFunc;
		}
	};
}
