/*
 * Loads a character thumbnail sprite by profile id and assigns it to the serialized face image.
 */
using Minerel;
using Minerel.Manager;
using UnityEngine;
using UnityEngine.UI;

public class CharacterThumbnailFace : MonoBehaviour {

    /// <summary>
    /// {0:D3} pads the id to three digits, so profile 7 gives CharacterThumbnail_007, while ids of
    /// 1000 or more keep all their digits.
    /// </summary>
    const string FormatImageThumbnail =
                     "Episode/CharacterThumbnail/CharacterThumbnail_{0:D3}";

    [SerializeField] Image faceImage = default;

    public void SetProfileId(int profileId)
    {
        string fileAddress = CharagekiManager.GetResourceBasePath() +
                             string.Format(FormatImageThumbnail, profileId);
        this.faceImage.sprite =
            ResourceManager.I.LoadObject<Sprite>(fileAddress, null);
    }
}
