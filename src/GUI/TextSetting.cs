/*
 * Holds a single settings asset, loaded lazily from Resources at UI/TextSetting, that maps font
 * types, text colours and effect colours to concrete fonts and colours. Each lookup scans its
 * serialized list for the first entry with the requested enum key.
 */
namespace Minerel.GUI
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class TextSetting : ScriptableObject
    {
        [Serializable]
        public class FontTypeSetting
        {
            public TextSetting.FontType fontType;
            public Font font;
        }

        [Serializable]
        public class FontColorSetting
        {
            public TextSetting.FontColor fontColor;
            /// <summary>
            /// Entries newly added in the inspector start out white.
            /// </summary>
            public Color color = Color.white;
        }

        [Serializable]
        public class EffectColorSetting
        {
            public TextSetting.EffectColor effectColor;
            public Color color = Color.white;
        }

        /// <summary>
        /// Unity serializes these enum fields as their integer values, so inserting or reordering
        /// members shifts what existing asset entries point to.
        /// </summary>
        public enum FontType
        {
            Default,
        }

        public enum FontColor
        {
            White,
            Pink,
            Black,
            Gray1,
            Gray2,
            Red,
            Orange,
            Blue,
            Yellow,
            DisableButtonBlue,
            Green,
            Enabled,
            Disabled,
        }

        public enum EffectColor
        {
            White,
            Pink1,
            Pink2,
            Black,
            Gray1,
            Gray2,
            Gray3,
            Red,
            Blue,
            Orange1,
            Orange2,
            LightBlue,
            DisableBlue,
            DisableOrange,
            Enabled,
            Disabled,
        }

        private static TextSetting instance;

        [SerializeField]
        private List<FontTypeSetting> fontTypes;

        [SerializeField]
        private List<FontColorSetting> fontColors;

        [SerializeField]
        private List<EffectColorSetting> effectColors;

        public static TextSetting I
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<TextSetting>("UI/TextSetting");
                }

                return instance;
            }
        }

        public TextSetting.FontTypeSetting GetFontTypeSetting(TextSetting.FontType fontType)
        {
            // List.Find returns null when no entry matches and the first entry when a key appears
            // more than once; the two methods below behave the same way.
            return fontTypes.Find(a => a.fontType == fontType);
        }

        public TextSetting.FontColorSetting GetFontColorSetting(TextSetting.FontColor fontColor)
        {
            return fontColors.Find(a => a.fontColor == fontColor);
        }

        public TextSetting.EffectColorSetting GetEffectColorSetting(TextSetting.EffectColor effectColor)
        {
            return effectColors.Find(a => a.effectColor == effectColor);
        }
    }
}
