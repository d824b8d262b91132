/*
 * Result-screen component that displays the victory-condition state. It passes Data, together with
 * its inspector-assigned position and prefab, to State.Show, which creates a new frame under the
 * position on every call.
 */
using Minerel.Match.VictoryCondition;
using UnityEngine;

namespace Minerel.Scene.MatchResult
{
    /// <summary>
    /// 勝利条件状態 クラス
    /// </summary>
    public class VictoryConditionState : MonoBehaviour
    {
        #region #serialize

        [SerializeField]    private GameObject      statePosition   = null;
        /// <summary>
        /// Prefab instantiated by State.Show; its root needs a StateFrame component.
        /// </summary>
        [SerializeField]    private GameObject      statePreafab    = null;

        #endregion


        #region #method
        /// <summary>
        /// 勝利条件 - 条件を満たした後の状態 - を表示
        /// </summary>
        /// <param name="data">データ</param>
        public void Show( Minerel.Match.VictoryCondition.Data data )
        {
            State.Show( data, this.statePosition, this.statePreafab );
        }
        #endregion
    }
}
