/*
 * Plays a sound effect through the AudioManager singleton whenever the attached Button is clicked;
 * the extension method lets code attach or reuse the component on any GameObject and set which
 * effect it plays.
 */
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    /// <summary>
    /// ボタンを押すとSEが再生されるコンポーネント（Buttonコンポーネントあり）
    /// </summary>
    [RequireComponent(typeof(Button))]
    [DisallowMultipleComponent]
    public class ButtonSound : MonoBehaviour
    {
        [SerializeField] private string seName;
        
        public void SetSe(string seName)
        {
            this.seName = seName;
        }

        void Awake()
        {
            // The listener reads seName at click time, so calling SetSe after Awake still changes
            // which effect plays.
            GetComponent<Button>().onClick.AddListener(() =>
            {
                PersistentSingleton<AudioManager>.I.PlaySe(seName);
            });
        }
    }

    public static class ButtonSoundExtension
    {
        public static void SetButtonSound(this GameObject obj, string seName)
        {
            var buttonSound = obj.GetComponent<ButtonSound>();
            if(buttonSound == null)
            {
                buttonSound = obj.AddComponent<ButtonSound>();
            }
            buttonSound.SetSe(seName);
        }
    }
}
