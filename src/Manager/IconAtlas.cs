using System.Collections.Generic;
using UnityEngine;

namespace Minerel.Manager
{
    /// <summary>
    /// A set of icon sprites looked up by sprite name.
    /// </summary>
    public class IconAtlas : ScriptableObject
    {
        [SerializeField]
        private Sprite[] sprites;

        private Dictionary<string, Sprite> spriteTable;

        /// <summary>
        /// Null when the atlas has no sprite of that name.
        /// </summary>
        public Sprite GetSprite(string name)
        {
            if (spriteTable == null)
            {
                spriteTable = new Dictionary<string, Sprite>();
                if (sprites != null)
                {
                    foreach (var sprite in sprites)
                    {
                        if (sprite != null && !spriteTable.ContainsKey(sprite.name))
                        {
                            spriteTable.Add(sprite.name, sprite);
                        }
                    }
                }
            }
            Sprite result;
            return spriteTable.TryGetValue(name ?? string.Empty, out result) ? result : null;
        }
    }
}
