/*
 * On enable, replays this animator's own layer-0 state at the normalized time that the watched
 * animator has reached, so the two stay in step. The state hash is read from self once and cached,
 * and 0 means not yet read.
 */
using UnityEngine;

/**
 * LevelupFieldSync
*/
public class LevelupFieldSync :MonoBehaviour {
  [SerializeField] private Animator root; // !< 監視対象
  [SerializeField] private Animator self; // !< 自分

  private int myHash = 0;
  private int MyHash() {
    if(myHash == 0) {
      myHash = self.GetCurrentAnimatorStateInfo(0).shortNameHash;
    }
    return myHash;
  }
  private void OnEnable() {
    if(root == null || self == null) {
      return;
    }
    //!< 監視対象のクリップ情報を元に同期をかける
    var state = root.GetCurrentAnimatorStateInfo(0);
    self.Play(MyHash(), 0, state.normalizedTime);
  }
}
