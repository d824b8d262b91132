/*
 * Drops a Text to its minimum resize size when a rough character count suggests the text will not
 * fit.
 */
using UnityEngine.UI;

public static class TextExtentions{
    public static void DoBestFit(this Text target)
    {
        int width, height, baseCount;

        // Example: a 200×60 rect with fontSize 20 and lineSpacing 1 fits 10 × 3 = 30 characters. A
        // 31-character text then drops to resizeTextMinSize. The size is never increased.
        width = (int)(target.rectTransform.rect.width / target.fontSize);
        height = (int)(target.rectTransform.rect.height / (target.fontSize * target.lineSpacing));
        baseCount = width * height;

        if(baseCount < target.text.Length)
        {
            target.fontSize = target.resizeTextMinSize;
        }
    }
}
