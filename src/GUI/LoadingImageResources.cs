/*
 * Asset data listing loading-screen textures, each paired with an integer profileId.
 */
using System;
using UnityEngine;

namespace Minerel.GUI
{
    public class LoadingImageResources : ScriptableObject
    {
        [Serializable]
        public struct ResourceSet
        {
            public Texture2D texture;
            public int profileId;
        }

        public ResourceSet[] resources;
    }
}
