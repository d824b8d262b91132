/*
 * Every frame while a user is loaded, reads the user's youth rank and rewrites the text only when
 * the value differs from the last one shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

using Minerel.Manager;

namespace Minerel.GUI
{
    public class YouthRank : MonoBehaviour
    {
        [SerializeField]
        private Text value = default(Text);

        public void Start()
        {
			this.UpdateAsObservable()
				.Where(_ => !Player.User.IsNull())
				.Select(_ => Player.User.Get.user.youthRank)
				.DistinctUntilChanged()
				.Subscribe(a => {
				    value.text = a.ToString();
				});
        }
    }
}
