/*
 * Character story profile entry for ListControllerBase: SetData stores the profile and shows the
 * new icon, a thumbnail of the first character with that profile id, and the profile's full name.
 */
using System.Linq;
using static Minerel.Manager.Master;
using Minerel.Model;
using UnityEngine;
using UnityEngine.UI;
using Minerel.GUI;

namespace Minerel.Scene
{
    public class PlayerChapterListItem : ListItemBase
    {
        [SerializeField]
        private Text characterName;
        [SerializeField]
        private CharacterThumbnailBasis faceImage;
        [SerializeField]
        private GameObject newIcon;
        
        private CharacterStoryProfile profile;
        
        public int ProfileId
        {
            // Reads the profile stored by the last SetData call. Before that call the profile is
            // null.
            get { return profile.characterProfileId; }
        }
        
        public override void SetData(object data)
        {
            // The boxed element must be a CharacterStoryProfile. Any other type makes the cast
            // throw.
            profile = (CharacterStoryProfile)data;
            var characterProfile = CharacterProfile.Get(profile.characterProfileId);
            //new表示
            newIcon.SetActive(profile.displayNew);
            //character表示
            //profileIdにひもづくcharacterを１つ持ってくる
            var character = Manager.Master.Character.ObjectList
                .Where(c => c.characterProfileId == profile.characterProfileId).FirstOrDefault();
            faceImage.SetCharacter(character.CreateCharacter(1));
            //プロフィール名
            characterName.text = characterProfile.FullName;
        }
    }
}
