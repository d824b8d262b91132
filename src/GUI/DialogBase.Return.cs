/*
 * Extends a dialog so that it hands one TReturn value to observers. OnReturnObservable lazily
 * creates a Subject, Close(result) emits the value and then completes it, and Hide and Unload
 * complete it with no value. The static OpenAsObservable helpers open the concrete dialog type
 * through DialogManager.
 */
using System;
using UnityEngine;
using Minerel.Manager;
using UniRx;

namespace Minerel.GUI
{
    /// <summary>
    /// TReturn型の値を返すダイアログクラス
    /// </summary>
    public abstract class DialogBase<TDialog, TArgument, TReturn> : DialogBase<TDialog, TArgument>, 
        IObservableDialog<TReturn> where TDialog : DialogBase<TDialog, TArgument, TReturn>
    {
        private Subject<TReturn> returnObservable;

        protected DialogBase() : base()
        {
        }

        public override void Hide()
        {
            // ダイアログを閉じるときはTReturnを返したくないので、Closeされずに破棄される前に
            // returnObservableを破棄して何も返さないようにする
            if(returnObservable != null)
            {
                var subject = returnObservable;
                // The field is cleared before notifying, so a subscriber that calls Close or Hide
                // again finds it null, and no second value or completion is sent.
                returnObservable = null;
                subject.OnCompleted();
            }
        }

        public override void Unload()
        {
            if(returnObservable != null)
            {
                var subject = returnObservable;
                returnObservable = null;
                subject.OnCompleted();
            }
        }

        public void Close(TReturn result)
        {
            if(returnObservable != null)
            {
                var subject = returnObservable;
                returnObservable = null;
                subject.OnNext(result);
                subject.OnCompleted();
            }

            Close();
        }

        /// <summary>
        /// The Subject does not replay, so a subscriber must attach before Close(result) is called;
        /// if nobody asked for the observable, Close emits nothing.
        /// </summary>
        public IObservable<TReturn> OnReturnObservable()
        {
            if(returnObservable == null)
            {
                returnObservable = new Subject<TReturn>();
            }
            return returnObservable;
        }

        public static IObservable<TReturn> OpenAsObservable()
        {
            return OpenAsObservable(default(TArgument));
        }

        public static IObservable<TReturn> OpenAsObservable(TArgument argument, bool createDialogOnLoadingScreen = false)
        {
            return DialogManager.ShowDialogAsObservable<TArgument, TReturn>(typeof(TDialog), argument, createDialogOnLoadingScreen);
        }
    }
}
