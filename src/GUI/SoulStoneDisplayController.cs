/*
 * Formats the three soul-stone amounts for display and colors each one through the TextPreset on
 * its label. SetPoints writes all three texts and caches the presets on first use. It then picks a
 * color rule: gray for all three when nothing is compared, otherwise yellow or gray per amount,
 * with lessThan choosing the direction of the comparison. A label without a TextPreset keeps its
 * text but is never recolored.
 */
using Minerel.Model;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class SoulStoneDisplayController : MonoBehaviour
    {
        private const string AmountPrefix = "×";
        /// <summary>
        /// Amounts above this are shown capped at this value, followed by the suffix.
        /// </summary>
        private const int AmountLimit = 99999;
        private const string AmountLimitSuffix = "+";

        // Variates
        [SerializeField] private Text smallPoint;
        /// <summary>
        /// Cache filled by SetupPreset. It stays null when the label has no TextPreset, and then
        /// every coloring call skips that label.
        /// </summary>
        private TextPreset smallPointPreset;

        [FormerlySerializedAs("middlePoint")]
        [SerializeField] private Text mediumPoint;
        private TextPreset mediumPointPreset;

        [SerializeField] private Text largePoint;
        private TextPreset largePointPreset;

        /// <summary>
        /// points supplies the displayed numbers and is the first operand of each comparison;
        /// comparePoints is the second. SetupPreset must run before any coloring, because the color
        /// helpers act only on cached presets.
        /// </summary>
        public void SetPoints(SkillPoints points, SkillPoints comparePoints = null, bool lessThan = true)
        {
            smallPoint.text = GetPointFormatString(points.small);
            mediumPoint.text = GetPointFormatString(points.medium);
            largePoint.text = GetPointFormatString(points.large);

            SetupPreset();
            
            if(comparePoints != null)
            {
                // 条件を満たしているかによって色を変更する
                if (lessThan)
                {
                    SetColorLessThan(points, comparePoints);
                }
                else
                {
                    SetColorGreaterThan(points, comparePoints);
                }
            }
            else
            {
                SetDefaultColor();
            }
        }

        private string GetPointFormatString(int point)
        {
            // Examples: 500 gives "×500", 123456 gives "×99999+", and exactly 99999 has no suffix.
            return string.Format("{0}{1}{2}", AmountPrefix, (point <= AmountLimit) ? point : AmountLimit, (point <= AmountLimit) ? string.Empty : AmountLimitSuffix);
        }

        // 色指定なしの場合はグレーにする
        private void SetDefaultColor()
        {
            if (smallPointPreset != null)
            {
                smallPointPreset.SetFontColor(TextSetting.FontColor.Gray2);
            }

            if (mediumPointPreset != null)
            {
                mediumPointPreset.SetFontColor(TextSetting.FontColor.Gray2);
            }

            if (largePointPreset != null)
            {
                largePointPreset.SetFontColor(TextSetting.FontColor.Gray2);
            }
        }

        /// <summary>
        /// For each amount, Gray2 when the first argument is below the second and Yellow when it is
        /// equal or higher: 2 against 3 is gray, 3 against 3 is yellow.
        /// </summary>
        private void SetColorLessThan(SkillPoints current, SkillPoints required)
        {
            // Check smallPoint
            if (smallPointPreset != null)
            {
                var small = current.small < required.small
                ? TextSetting.FontColor.Gray2
                : TextSetting.FontColor.Yellow;

                smallPointPreset.SetFontColor(small);
            }


            // Check mediumPoint
            if (mediumPointPreset != null)
            {
                var medium = current.medium < required.medium
                ? TextSetting.FontColor.Gray2
                : TextSetting.FontColor.Yellow;

                mediumPointPreset.SetFontColor(medium);
            }


            // Check largePoint
            if (largePointPreset != null)
            {
                var large = current.large < required.large
                ? TextSetting.FontColor.Gray2
                : TextSetting.FontColor.Yellow;

                largePointPreset.SetFontColor(large);
            }
        }

        /// <summary>
        /// The mirror of SetColorLessThan: Gray2 when the first argument exceeds the second, Yellow
        /// otherwise. SkillFloweringWorried passes required costs first and owned points second, so
        /// 3 required against 5 owned is yellow.
        /// </summary>
        private void SetColorGreaterThan(SkillPoints current, SkillPoints required)
        {
            // Check smallPoint
            if (smallPointPreset != null)
            {
                var small = current.small > required.small
                ? TextSetting.FontColor.Gray2
                : TextSetting.FontColor.Yellow;

                smallPointPreset.SetFontColor(small);
            }


            // Check mediumPoint
            if (mediumPointPreset != null)
            {
                var medium = current.medium > required.medium
                ? TextSetting.FontColor.Gray2
                : TextSetting.FontColor.Yellow;

                mediumPointPreset.SetFontColor(medium);
            }


            // Check largePoint
            if (largePointPreset != null)
            {
                var large = current.large > required.large
                ? TextSetting.FontColor.Gray2
                : TextSetting.FontColor.Yellow;

                largePointPreset.SetFontColor(large);
            }
        }

        // Preset取得
        private void SetupPreset()
        {
            // Calls GetComponent only while the cache is empty, so repeated SetPoints calls reuse
            // the found preset. A label that has no preset is looked up again on each call.
            if (smallPoint != null && smallPointPreset == null)
            {
                var preset = smallPoint.gameObject.GetComponent<TextPreset>();
                if(preset != null)
                {
                    smallPointPreset = preset;
                }

            }

            if (mediumPoint != null && mediumPointPreset == null)
            {
                var preset = mediumPoint.gameObject.GetComponent<TextPreset>();
                if (preset != null)
                {
                    mediumPointPreset = preset;
                }
            }

            if (largePoint != null && largePointPreset == null)
            {
                var preset = largePoint.gameObject.GetComponent<TextPreset>();
                if (preset != null)
                {
                    largePointPreset = preset;
                }
            }
        }
    }
}
