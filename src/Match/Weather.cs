/*
 * Each instance shows or hides itself once, in Awake, by comparing the match weather with its own
 * Type. With no game data it is hidden.
 */
using System;
using UnityEngine;
using Const = Minerel.Manager.SharedConstants;
using Player = Minerel.Manager.Player;

namespace Minerel.Match
{
    public class Weather : MonoBehaviour {

        [SerializeField]
        private Type type;

		private void Awake()
		{
            if (Context.GameData == null)
            {
                gameObject.SetActive(false);
                return;
            }
            
            int weatherBuf = Context.GameData.weather;
            // Stormy weather is mapped to sunny, so only Sunny-typed objects appear in a storm.
            if (weatherBuf == Manager.SharedConstants.I.match.weathers.stormy)
            {
                weatherBuf = Manager.SharedConstants.I.match.weathers.sunny;
            }

            // For a weather value that is neither sunny nor rainy, the active state is left as it
            // was in the scene.
            if (weatherBuf == Manager.SharedConstants.I.match.weathers.sunny)
            {
                gameObject.SetActive(type == Type.Sunny);
            }
            else if (weatherBuf == Manager.SharedConstants.I.match.weathers.rainy)
            {
                gameObject.SetActive(type == Type.Rainy);
            }
        }

	    public enum Type
	    {
	        Sunny = 0,
	        Rainy = 1
	    }
    }
}
