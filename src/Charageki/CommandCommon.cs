/*
 * Converts an eight-character hex colour string into a UnityEngine Color and applies it to one
 * colour property of a GameObject's UI, camera or image component, chosen by a TargetType value.
 * The string's length is checked before parsing, and if the target lacks the matching component,
 * the call does nothing and logs nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

namespace Minerel.Charageki
{
    public class CommandCommon
    {
        /// <summary>
        /// Selects which component and colour property SetColorAfterAll writes; any value the
        /// switch does not list falls to the Image branch.
        /// </summary>
        public enum TargetType
        {
            Image = 0,
            Text,
            TextOutline,
            Camera,
            RawImage
        }

        public static void SetColorAfterAll(GameObject targetObject, string color, TargetType type = TargetType.Image)
        {
            bool ret = false;
            // Only the first eight characters are read, as RRGGBBAA pairs, so longer strings are
            // accepted and their extra characters are ignored.
            if (color.Length >= 8)
            {
                ret = true;
            }
            if (!ret)
            {
                CoreDebug.LogError("[SetColorAfterAll] " + targetObject.name + ", color length < 8!!", "red");
                return;
            }

            // Each pair is parsed as base 16 and scaled to 0..1, so "FF800080" gives r=1, g≈0.502,
            // b=0, a≈0.502; a pair that is not hex makes Convert.ToInt32 throw before any colour
            // is set.
            int hex = System.Convert.ToInt32(color.Substring(0, 2), 16);
            float r = Mathf.Clamp01((float)hex / 255.0f);
            hex = System.Convert.ToInt32(color.Substring(2, 2), 16);
            float g = Mathf.Clamp01((float)hex / 255.0f);
            hex = System.Convert.ToInt32(color.Substring(4, 2), 16);
            float b = Mathf.Clamp01((float)hex / 255.0f);
            hex = System.Convert.ToInt32(color.Substring(6, 2), 16);
            float a = Mathf.Clamp01((float)hex / 255.0f);

            switch (type)
            {
                case TargetType.Text:
                    Text txt = targetObject.GetComponent<Text>();
                    if (txt != null)
                    {
                        txt.color = new Color(r, g, b, a);
                    }
                    break;
                case TargetType.TextOutline:
                    Outline outline = targetObject.GetComponent<Outline>();
                    if (outline != null)
                    {
                        outline.effectColor = new Color(r, g, b, a);
                    }
                    break;
                case TargetType.Camera:
                    Camera cam = targetObject.GetComponent<Camera>();
                    if (cam != null)
                    {
                        cam.backgroundColor = new Color(r, g, b, a);
                    }
                    break;
                case TargetType.RawImage:
                    RawImage raw = targetObject.GetComponent<RawImage>();
                    if (raw != null)
                    {
                        raw.color = new Color(r, g, b, a);
                    }
                    break;
                default:
                    Image img = targetObject.GetComponent<Image>();
                    if (img != null)
                    {
                        img.color = new Color(r, g, b, a);
                    }
                    break;
            }
        }
    }
}
