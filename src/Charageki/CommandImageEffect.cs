/*
 * Registers imageEffect and imageEffectOff at Start. Both pass the request to CharagekiManager's
 * main scene, and they do nothing when the manager or its scene is absent.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Minerel.Charageki
{
    /// <summary>
    /// 画面効果コマンド: "imageEffect target=, value=, blur=, bloom=" switches one effect of the
    /// effect camera (Blue, GrayScale, Green, Invert, Red, Sepia, BlurBloom, SepiaBlurBloom);
    /// "imageEffectOff" switches them all off.
    /// </summary>
    public class CommandImageEffect : MonoBehaviour
    {
        void Start()
        {
            Register(ScriptVM.GetInstance());
        }

        public void Register(ScriptVM vm)
        {
            vm.AddCommand("imageEffect", (args, prog) =>
            {
                var list = new List<string>(args);
                string target;
                string value;
                // Without value the effect is switched on; blur and bloom default to 0.
                bool enabled = true;
                float blur = 0f;
                float bloom = 0f;
                CommonDef.CheckArgumentsByName(list, "target", out target);
                if (CommonDef.CheckArgumentsByName(list, "value", out value))
                {
                    // bool.Parse accepts only "true" or "false" in any case; anything else throws.
                    enabled = bool.Parse(value);
                }
                if (CommonDef.CheckArgumentsByName(list, "blur", out value))
                {
                    // The invariant culture parses blur and bloom the same way in every locale.
                    blur = float.Parse(value, CultureInfo.InvariantCulture);
                }
                if (CommonDef.CheckArgumentsByName(list, "bloom", out value))
                {
                    bloom = float.Parse(value, CultureInfo.InvariantCulture);
                }
                // The command is skipped without error when no CharagekiManager or main scene
                // exists yet.
                if (CharagekiManager.I != null && CharagekiManager.I.MainScene != null)
                {
                    CharagekiManager.I.MainScene.SetImageEffectEnabled(target, enabled, blur, bloom);
                }
            });

            vm.AddCommand("imageEffectOff", (args, prog) =>
            {
                if (CharagekiManager.I != null && CharagekiManager.I.MainScene != null)
                {
                    // Takes no arguments; every effect is switched off.
                    CharagekiManager.I.MainScene.SetImageEffectsDisabled();
                }
            });
        }
    }
}
