/*
 * Drives the character detail screen's card animations through three AnimPlayer entries, indexed
 * by eANIMID as INIT, IN and OUT. Start primes the INIT keys and measures a target point midway
 * between the canvas's left edge and the right UI area. AnimationInit then rewrites the tween keys
 * so the card moves between zero and that point, with a per-character correction. Update
 * recomputes isPlaying each frame, and the three Animation methods only start a player when none
 * is running.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Minerel.GUI
{
	public class CharacterDetailAnim : MonoBehaviour
	{
		public GameObject charaCardImg;
		/// <summary>
		/// Must hold at least eANIMID.MAX entries, since Update indexes 0 to 2 every frame.
		/// </summary>
		public List<AnimPlayer> animList = new List<AnimPlayer>();

		[SerializeField]
		private Canvas uiCanvas = null;
		[SerializeField]
		private GameObject uiRightAreaRect = null;
		[SerializeField]
		private CommonHeader commonHeader = null;

		private Vector3	leftWorldPosition;
		private Vector3	leftLocalPosition;
		/// <summary>
		/// True while any player is unfinished. The Animation methods set it at once, so a second
		/// call before the next Update does not start another player.
		/// </summary>
		private bool	isPlaying = false;

		public void Start()
		{
			for( int lp = 0; lp < animList[ 0 ].animKeys.Count; lp++ )
			{
				animList[ 0 ].InitFirstFrame( lp );
			}
			// The back button's own animation is kept from playing on start and is instead
			// triggered when INIT reaches key 1.
			AnimBase backButtonAnimation = commonHeader.CommonBackButton.GetComponent< AnimBase >();
			if( backButtonAnimation != null )
			{
				backButtonAnimation.SuppressionPlayOnStart();
				animList[ 0 ].SetOnEnterTween( 1, () => { backButtonAnimation.Play(); } );
			}

			Vector3[]       cornersCanvas = new Vector3[ 4 ];
			RectTransform   rectCanvas = uiCanvas.GetComponent< RectTransform >();
			rectCanvas.GetWorldCorners( cornersCanvas );

			Vector3[]       cornersRight = new Vector3[ 4 ];
			RectTransform   rectRight = uiRightAreaRect.GetComponent< RectTransform >();
			rectRight.GetWorldCorners( cornersRight );

			// Index 0 of GetWorldCorners is the bottom-left corner, so x is the midpoint of the
			// two left edges; for example canvas x -10 and right area x 2 give -4.
			leftWorldPosition = new Vector3( ( cornersCanvas[ 0 ].x + cornersRight[ 0 ].x ) * 0.5f, 0.0f, 0.0f );
			// InverseTransformVector converts a direction, not a point, so the card's world
			// position does not enter; only its rotation and scale do.
			leftLocalPosition = charaCardImg.transform.InverseTransformVector( leftWorldPosition );
		}

		public void Update()
		{
			isPlaying = false;
			for( int lp = 0; lp < ( int )eANIMID.MAX; lp++ )
			{
				if( animList[ lp ].IsEnd() == false )
				{
					isPlaying = true;
				}
			}
		}

		public void InitCharaCardPosition( int sCharacterId )
		{
			var characterImagePositionCorrection = Minerel.Manager.Master.CharacterImagePositionCorrectionValue.Get(sCharacterId);
			// With a correction row, x is shifted by centerJustificationX while y is replaced
			// outright by centerJustificationY; without one, both come from the Start measurement.
			Vector4 leftLocalPosition4 = new Vector4( (characterImagePositionCorrection == null) ? this.leftLocalPosition.x : this.leftLocalPosition.x + characterImagePositionCorrection.centerJustificationX, (characterImagePositionCorrection == null) ? this.leftLocalPosition.y : characterImagePositionCorrection.centerJustificationY, 0.0f, 0.0f );

			{
				AnimPlayerChunk origin = animList[ 0 ].animKeys[ 0 ].Copy();
				origin.theObject = charaCardImg;
				animList[ 0 ].InitFirstFrame( animList[ 0 ].animKeys.Count - 1 );
			}
			{
				AnimPlayerChunk afterMove = animList[ 0 ].animKeys[ 1 ].Copy( true );
				afterMove.theObject = charaCardImg;
				afterMove.tweenFrom = Vector4.zero;
				// Key 1 of INIT and key 0 of IN both tween from zero to the corrected point, and
				// OUT runs the reverse.
				afterMove.tweenTo = leftLocalPosition4;
				animList[ 0 ].animKeys[ 1 ] = afterMove;
				animList[ 0 ].InitFirstFrame( animList[ 0 ].animKeys.Count - 1 );
				animList[ 0 ].InitFirstFrame( 1 );
			}

			{
				AnimPlayerChunk in_tween = animList[ 1 ].animKeys[ 0 ].Copy( true );
				in_tween.theObject = charaCardImg;
				in_tween.tweenFrom = Vector4.zero;
				in_tween.tweenTo = leftLocalPosition4;
				animList[ 1 ].animKeys[ 0 ] = in_tween;
			}

			{
				AnimPlayerChunk out_tween = animList[ 2 ].animKeys[ 0 ].Copy( true );
				out_tween.theObject = charaCardImg;
				out_tween.tweenFrom = leftLocalPosition4;
				out_tween.tweenTo = Vector4.zero;
				animList[ 2 ].animKeys[ 0 ] = out_tween;
			}
		}

		public void AnimationInit( int sCharacterId, System.Action onEndAnimation = null )
		{
			InitCharaCardPosition( sCharacterId );

			if( animList[ 0 ] != null )
			{
				animList[ 0 ].SetOnEndAll( () =>
				{
					if( onEndAnimation != null )
					{
						onEndAnimation();
					}
				} );
			}
			if( isPlaying == false )
			{
				isPlaying = true;
				animList[ 0 ].PlayAll();
			}
		}

		public void AnimationIn( System.Action onEndAnimation = null )
		{
			if( animList[ 1 ] != null )
			{
				animList[ 1 ].SetOnEndAll( () =>
				{
					if( onEndAnimation != null )
					{
						onEndAnimation();
					}
				} );
			}

			if( isPlaying == false )
			{
				isPlaying = true;
				animList[ 1 ].PlayAll();
			}

			commonHeader.CommonBackButton.gameObject.SetActive( true );
			commonHeader.CommonBackButton.PlayOnce();
		}

		public void AnimationOut( System.Action onEndAnimation = null )
		{
			if( animList[ 2 ] != null )
			{
				animList[ 2 ].SetOnEndAll( () =>
				{
					if( onEndAnimation != null )
					{
						onEndAnimation();
					}
				} );
			}

			if( isPlaying == false )
			{
				isPlaying = true;
				animList[ 2 ].PlayAll();
			}

			// 戻るボタンだけは即座に非表示
			commonHeader.CommonBackButton.gameObject.SetActive( false );
		}

		public enum eANIMID
		{
			INIT = 0,
			IN,
			OUT,
			MAX
		}

	}
}
