using UnityEngine;
using UnityEngine.UI;

namespace Minerel
{
    public static class GameObjectUtil
    {
        /// <summary>
        /// Instantiates the prefab under parent, keeping its local layout. A name replaces the
        /// "(Clone)" one that the copy gets otherwise.
        /// </summary>
        public static GameObject Instantiate(this GameObject prefab, Transform parent = null, string name = null)
        {
            if (prefab == null)
            {
                return null;
            }
            var instance = Object.Instantiate(prefab, parent, false);
            if (name != null)
            {
                instance.name = name;
            }
            return instance;
        }

        /// <summary>
        /// Instantiates the prefab and returns its T component, or null when the copy has none.
        /// </summary>
        public static T InstantiateWith<T>(this GameObject prefab, Transform parent = null, string name = null) where T : Component
        {
            var instance = Instantiate(prefab, parent, name);
            if (instance == null)
            {
                return null;
            }
            return instance.GetComponent<T>();
        }

        public static void Destroy(this GameObject obj)
        {
            if (obj != null)
            {
                Object.Destroy(obj);
            }
        }

        /// <summary>
        /// Destroys every child of parent; the parent itself stays.
        /// </summary>
        public static void DestroyChild(Transform parent)
        {
            if (parent == null)
            {
                return;
            }
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(parent.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Points each material under obj at the shader of the same name in this build, since a
        /// material loaded from an asset bundle keeps the shader that the bundle was built with.
        /// </summary>
        public static void ReplaceShader(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            foreach (var renderer in obj.GetComponentsInChildren<Renderer>(true))
            {
                foreach (var material in renderer.sharedMaterials)
                {
                    ReplaceShader(material);
                }
            }
            foreach (var graphic in obj.GetComponentsInChildren<Graphic>(true))
            {
                ReplaceShader(graphic.material);
            }
        }

        private static void ReplaceShader(Material material)
        {
            if (material == null || material.shader == null)
            {
                return;
            }
            var shader = Shader.Find(material.shader.name);
            if (shader != null)
            {
                material.shader = shader;
            }
        }

        /// <summary>
        /// Sizes the image's rect to its sprite times scale.
        /// </summary>
        public static void ScalingRectTransformForImage(this Image image, float scale, bool preserveAspect = false)
        {
            if (image == null || image.sprite == null)
            {
                return;
            }
            image.rectTransform.sizeDelta = image.sprite.rect.size * scale;
            image.preserveAspect = preserveAspect;
        }

        /// <summary>
        /// Releases the textures of the sprites shown under obj, for an object that is about to be
        /// destroyed.
        /// </summary>
        public static void UnloadSpriteInGameObject(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            foreach (var image in obj.GetComponentsInChildren<Image>(true))
            {
                if (image.sprite != null)
                {
                    var texture = image.sprite.texture;
                    image.sprite = null;
                    Resources.UnloadAsset(texture);
                }
            }
            foreach (var spriteRenderer in obj.GetComponentsInChildren<SpriteRenderer>(true))
            {
                if (spriteRenderer.sprite != null)
                {
                    var texture = spriteRenderer.sprite.texture;
                    spriteRenderer.sprite = null;
                    Resources.UnloadAsset(texture);
                }
            }
        }
    }
}
