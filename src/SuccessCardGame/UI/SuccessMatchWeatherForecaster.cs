/*
 * Shows the weather board for a match weather number. The number is the direct index into
 * _weatherSprites, and the object is hidden when that slot holds no sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.SuccessCardGame.UI
{
    public class SuccessMatchWeatherForecaster : MonoBehaviour
    {
        [SerializeField]
        private Sprite[] _weatherSprites;

        [SerializeField]
        private Image _weatherBoard;

        public void SetWeather(int weatherNumber)
        {
            _weatherBoard.sprite = _weatherSprites[weatherNumber];
            gameObject.SetActive(_weatherBoard.sprite != null);
        }
    }
}
