/*
 * Stores the sprite sets for character thumbnails in one ScriptableObject, loaded through
 * ResourceManager and cached in a static field. Each getter maps an element, rarity, position or
 * stuff enum, or a set of position flags, to one serialized sprite. An unmatched enum value gives
 * null. Only GetOuterFrameSprite indexes an array without a range check.
 */
using System;
using Minerel.Manager;
using Minerel.Model.Enum;
using UnityEngine;
using UnityEngine.UI;

namespace Minerel.GUI
{
    public class CharacterThumbnailResources : ScriptableObject
    {
        /// <summary>
        /// One sprite per Element handled in GetElementSprite.
        /// </summary>
        [Serializable]
        public struct ElementSpriteSet {
            public Sprite flower;
            public Sprite butterfly;
            public Sprite wind;
            public Sprite moon;
        }

        [Serializable]
        public struct PositionSpriteSet {
            public Sprite[] positions;
            public Sprite levelUp;
            public Sprite awakening;
            public Sprite sell;
            public Sprite skill;
        }

        /// <summary>
        /// This struct is reused for rarity icons, backgrounds and inner frames, with one sprite
        /// per RarityEnum value.
        /// </summary>
        [Serializable]
        public struct RartySpriteSet {
            public Sprite n;
            public Sprite r;
            public Sprite sr;
            public Sprite ssr;
        }

        [Serializable]
        public struct SuitabilitySpriteSet
        {
            public Sprite[] sprites;
        }

        
        private const string ResourcePath = "";
        private static CharacterThumbnailResources instance;
        public ElementSpriteSet elementIcons;
        public RartySpriteSet rarityIcons;
        public RartySpriteSet backgrounds;

        public RartySpriteSet innerFrames; // キャラの立ち絵を囲う背景枠
        /// <summary>
        /// Indexed by a 4-bit position mask, so sprites needs 16 entries, for indices 0 to 15.
        /// </summary>
        public SuitabilitySpriteSet outerFrames; // キャラの立ち絵を囲う背景枠

        public PositionSpriteSet positionSpriteSet;


        /// <summary>
        /// The asset is loaded on first access and cached. If the load gives null, loading is tried
        /// again on the next access.
        /// </summary>
        public static CharacterThumbnailResources I
        {
            get
            {
                if (instance == null)
                {
                    instance = ResourceManager.I.LoadObject<CharacterThumbnailResources>(string.Empty);
                }
                return instance;
            }
        }

        public Sprite GetElementSprite(Element element)
        {
            switch (element)
            {
                case Element.Flower: return elementIcons.flower;
                case Element.Butterfly: return elementIcons.butterfly;
                case Element.Wind: return elementIcons.wind;
                case Element.Moon: return elementIcons.moon;
                default: return null;
            }
        }

        public Sprite GetRaritySprite(Minerel.Model.RarityEnum rarity)
        {
            switch (rarity)
            {
                case Minerel.Model.RarityEnum.N: return rarityIcons.n;
                case Minerel.Model.RarityEnum.R: return rarityIcons.r;
                case Minerel.Model.RarityEnum.SR: return rarityIcons.sr;
                case Minerel.Model.RarityEnum.SSR: return rarityIcons.ssr;
                default: return null;
            }
        }


        public Sprite GetBackgroundSprite(Minerel.Model.RarityEnum rarity)
        {
            switch (rarity)
            {
                case Minerel.Model.RarityEnum.N: return backgrounds.n;
                case Minerel.Model.RarityEnum.R: return backgrounds.r;
                case Minerel.Model.RarityEnum.SR: return backgrounds.sr;
                case Minerel.Model.RarityEnum.SSR: return backgrounds.ssr;
                default: return null;
            }
        }

        public Sprite GetInnerFrameSprite(Minerel.Model.RarityEnum rarity)
        {
            switch (rarity)
            {
                case Minerel.Model.RarityEnum.N: return this.innerFrames.n;
                case Minerel.Model.RarityEnum.R: return this.innerFrames.r;
                case Minerel.Model.RarityEnum.SR: return this.innerFrames.sr;
                case Minerel.Model.RarityEnum.SSR: return this.innerFrames.ssr;
                default: return null;
            }
        }

        /// <summary>
        /// Each flag adds its own bit to the index. For example, pitcher plus outfielder gives 1 +
        /// 8 = 9, and all four flags give 15. With no flags, the index is 0.
        /// </summary>
        public Sprite GetOuterFrameSprite(bool pitcher, bool catcher, bool infielder, bool outfielder)
        {
            int index = 0;
            index += pitcher ? 1 : 0; //ピッチャー(1)
            index += catcher ? 2 : 0; //キャッチャー(2)
            index += infielder ? 4 : 0; //内野(4)
            index += outfielder ? 8 : 0; //外野(8)

            return this.outerFrames.sprites[index];
        }

        public Sprite GetPositionSprite(Minerel.Model.Position.Index position)
        {
            // The enum value is used straight as an array index. Values outside the array give
            // null instead of throwing.
            int positionIndex = (int)position;
            if(positionIndex >= 0 && positionIndex < positionSpriteSet.positions.Length) {
                return positionSpriteSet.positions[positionIndex];
            }
            return null;
        }

        public Sprite GetStuffSprite(Minerel.Model.Position.StuffIndex stuff)
        {
            switch (stuff)
            {
                case Minerel.Model.Position.StuffIndex.LevelUp: return positionSpriteSet.levelUp;
                case Minerel.Model.Position.StuffIndex.Awakening: return positionSpriteSet.awakening;
                case Minerel.Model.Position.StuffIndex.Sell: return positionSpriteSet.sell;
                case Minerel.Model.Position.StuffIndex.Skill: return positionSpriteSet.skill;
                default: return null;
            }
        }
    }
}
