/*
 * Unity component that forwards show, hide and finish requests for numbered movie parts to its
 * serialized OpeningMoviePlayer, doing nothing when no player is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Minerel.Charageki;

namespace Minerel.Tutorial
{
	public class OpeningMovieEvent : MonoBehaviour
	{
		[SerializeField] private OpeningMoviePlayer moviePlayer;

		public OpeningMovieEvent()
		{
		}

		public void Show( int moviePart )
		{
			if ( moviePlayer != null )
			{
				moviePlayer.Show( moviePart );
			}
		}

		public void Hide( int moviePart )
		{
			if ( moviePlayer != null )
			{
				moviePlayer.Hide( moviePart );
			}
		}

		public void Finish()
		{
			if ( moviePlayer != null )
			{
				moviePlayer.Finish();
			}
		}
	}
}
