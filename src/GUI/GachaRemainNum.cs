/*
 * Shows how many gacha draws remain: a count of one or more fills the text and shows the number
 * object, while zero or less hides it and shows the finished object instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class GachaRemainNum : MonoBehaviour
    {
        [SerializeField]
        private Text num;

        [SerializeField]
        private GameObject finishedObject;

        [SerializeField]
        private GameObject numObject;

        public void SetRemainNum(int num)
        {
            // A count of exactly 1 still shows the number.
            if (num >= 1)
            {
                this.num.text = num.ToString();
                numObject.SetActive(true);
                finishedObject.SetActive(false);
            }
            else
            {
                numObject.SetActive(false);
                finishedObject.SetActive(true);
            }
        }
    }
}
