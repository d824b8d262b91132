/*
 * Provides a reusable two-button confirmation dialog that closes with true for OK and false for
 * Cancel or the back key. Callers describe it with an Argument that holds a title, a description
 * and one ButtonParameter per button. Show copies the texts and passes each parameter to
 * SetButton, which sets visibility, interactivity, tap sound and label. SetButton then restyles
 * the button from the inspector-configured ColorSet whose type matches the parameter's color. A
 * null parameter hides its button. ShowSimpleDialog builds an Argument from just a title and a
 * description.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using Minerel.GUI;

#pragma warning disable 0162 // Unreachable code.
#pragma warning disable 0219 // Assigned but its value is never used.
#pragma warning disable 0414 // Assigned but its value is never used.
#pragma warning disable 0618 // Obsolete.

namespace Minerel.Dialog
{
    /// <summary>
    /// OK、Cancelを表示する簡易ダイアログ。
    /// @note 
    /// ApplicationResume画像ミスの際に簡易ダイアログが必要になったので作成、色々拡張できます。
    /// 用途、デザインに応じて拡張をお願いいたします。
    /// </summary>
    public class OkCancelDialog : DialogBase<OkCancelDialog, OkCancelDialog.Argument, bool>
    {
        /// <summary>
        /// ボタンのパラメータ。
        /// </summary>
        public class ButtonParameter
        {
            /// <summary>
            /// ボタンの表示テキスト。
            /// </summary>
            public string text;
            /// <summary>
            /// ボタンの色。
            /// </summary>
            public ButtonColor color;
            /// <summary>
            /// タップ時に再生するSE名。未設定は色のSEが再生。
            /// </summary>
            public string se;
            /// <summary>
            /// ボタンを表示するか。
            /// </summary>
            public bool active = true;
            /// <summary>
            /// ボタンがタップ可能か。
            /// </summary>
            public bool interactive = true;

            /// <summary>
            /// Builds a white OK button. A null text falls back to the localized Ok label, and the
            /// explicit se takes precedence over the color's sound.
            /// </summary>
            public static ButtonParameter Ok(string text = null)
            {
                return new ButtonParameter()
                {
                    color = ButtonColor.White,
                    text = text ?? Localize.I.Get("Ok"),
                    se = "se_006",
                };
            }

            public static ButtonParameter Cancel()
            {
                return new ButtonParameter()
                {
                    color = ButtonColor.White,
                    text = Localize.I.Get("Cancel"),
                    se = "se_004",
                };
            }
        }

        /// <summary>
        /// The default okButton is yellow with null text and null se, so SetButton keeps the
        /// label's existing text and uses the yellow ColorSet's sound. The default cancelButton
        /// comes from ButtonParameter.Cancel(). Setting either field to null hides that button.
        /// </summary>
        public class Argument
        {
            public string title;
            public string description;
            /// <summary>
            /// OKボタンのパラメータ。
            /// </summary>
            public ButtonParameter okButton = new ButtonParameter()
            {
                color = ButtonColor.Yellow,
            };
            /// <summary>
            /// Cancelボタンのパラメータ。
            /// </summary>
            public ButtonParameter cancelButton = ButtonParameter.Cancel();
        }

        /// <summary>
        /// ボタンの色情報
        /// </summary>
        [System.Serializable]
        public class ColorSet
        {
            /// <summary>
            /// Compared against ButtonParameter.color. When several entries share a type, the first
            /// one in colorSets is used.
            /// </summary>
            public ButtonColor type;
            public Sprite buttonImage;
            public Color outlineColor;
            public string se;
        }

        /// <summary>
        /// ボタンの色。
        /// </summary>
        public enum ButtonColor
        {
            White = 0,
            Yellow = 1,
            Purple = 2,
            Blue = 3,
        }

        [SerializeField]
        Text titleText;
        [SerializeField]
        Text descriptionText;
        [SerializeField]
        Button okButton;
        [SerializeField]
        Button cancelButton;
        [SerializeField]
        ColorSet[] colorSets;
        [SerializeField]
        RectTransform background;

        void Awake()
        {
            okButton.OnOneClick(() => Close(true));
            cancelButton.OnOneClick(() => Close(false));
        }

        public override void OnBackEvent()
        {
            Close(false);
        }

        public override void Show(Argument argument)
        {
            // Null and empty both become an empty string, so the previous text is always replaced.
            titleText.text = string.IsNullOrEmpty(argument.title) ? string.Empty : argument.title;
            descriptionText.text = string.IsNullOrEmpty(argument.description) ? string.Empty : argument.description;

            if (argument.okButton != null)
            {
                SetButton(okButton, argument.okButton);
            }
            else
            {
                // Hiding skips SetButton entirely, so this button's label, sound and color are
                // left as they were.
                okButton.gameObject.SetActive(false);
            }
            if (argument.cancelButton != null)
            {
                SetButton(cancelButton, argument.cancelButton);
            }
            else
            {
                cancelButton.gameObject.SetActive(false);
            }
        }

        private void SetButton(Button button, ButtonParameter parameter)
        {
            // This is null when colorSets has no entry for the color; each step below handles that
            // case.
            var colorSet = GetColorSet(parameter.color);

            button.gameObject.SetActive(parameter.active);
            button.interactable = parameter.interactive;
            var sound = button.GetComponent<ButtonSound>();
            if (sound)
            {
                // An explicit se wins over the color set's se. With neither, the ButtonSound keeps
                // its current sound. For example, Cancel() always plays se_004, whatever its
                // color.
                if (parameter.se != null)
                {
                    sound.SetSe(parameter.se);
                }
                else if (colorSet != null)
                {
                    sound.SetSe(colorSet.se);
                }
            }
            var t = button.GetComponentInChildren<Text>();
            // A null text leaves the first child Text with the label it already has.
            if (t && parameter.text != null)
            {
                t.text = parameter.text;
            }

            // Without a matching color set, only activity, interactivity, sound and text are
            // applied; the sprite and outline stay unchanged.
            if (colorSet == null)
            {
                return;
            }

            if (button.image != null)
            {
                button.image.sprite = colorSet.buttonImage;
            }
            if (t)
            {
                // The outline color changes only when the label carries a TextOutlineEX component.
                var outline = t.GetComponent<TextOutlineEX>();
                if (outline != null)
                {
                    outline.OutlineColor = colorSet.outlineColor;
                }
            }
        }

        /// <summary>
        /// 色に対応したパラメータの取得。
        /// </summary>
        private ColorSet GetColorSet(ButtonColor color)
        {
            // Runs a linear search over colorSets and returns null when no entry matches.
            return colorSets.FirstOrDefault(colorSet => colorSet.type == color);
        }

        /// <summary>
        /// タイトルと説明、OKボタンのみの簡易ダイアログの表示。
        /// </summary>
        public static IObservable<bool> ShowSimpleDialog(string title, string description)
        {
            OkCancelDialog.Argument argument = new OkCancelDialog.Argument()
            {
                title = title,
                description = description
            };

            // Reuses the Argument's default yellow okButton and changes only its label, to the
            // localized Submit text. The observable comes from OpenAsObservable with this
            // argument.
            argument.okButton.text = Localize.I.Get("Submit");

            return OkCancelDialog.OpenAsObservable(argument);
        }
    }
}
