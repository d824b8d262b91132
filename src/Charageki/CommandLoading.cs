/*
 * Binds the loadingShow and loadingOff script commands of the ScriptVM singleton to showing and
 * hiding a loading screen taken from the ModalScreenManager, holding at most one handler at a
 * time.
 */
using UnityEngine;

namespace Minerel.Charageki
{
    using GUI;
    using Manager;

    public class CommandLoading : MonoBehaviour
    {
        private LoadingScreen.Handler loadingHandler;

        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("loadingShow", (args, prog) =>
            {
                Execute(true);
            });

            vm.AddCommand("loadingOff", (args, prog) =>
            {
                Execute(false);
            });
        }

        private void Execute(bool value)
        {
            if (value)
            {
                // A handler is fetched only when none is held, so repeated loadingShow calls open
                // no further screens; if the manager returns null, the next loadingShow tries
                // again.
                if (loadingHandler == null)
                {
                    loadingHandler = PersistentSingleton<ModalScreenManager>.I.GetLoadingHandler();
                    if (loadingHandler != null)
                    {
                        loadingHandler.Show(LoadingScreen.ScreenType.OpaqueWithTips);
                    }
                }

                // 二指タップによるloading強制OFFの場合は主人公再生開始待ちにいるので止める
                if (CharagekiManager.I.OnDemandLoadingHander != null)
                {
                    CharagekiManager.I.OnDemandLoadingHander.Hide();
                    CharagekiManager.I.OnDemandLoadingHander = null;
                }
            }
            else
            {
                if (loadingHandler != null)
                {
                    loadingHandler.Hide();
                    // Clearing the field lets the next loadingShow fetch a fresh handler instead
                    // of reusing a hidden one.
                    loadingHandler = null;
                }
            }
        }

    }
}
