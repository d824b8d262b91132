/*
 * Plays the "voice_003" clip for the assigned character's sound id through the audio manager, but
 * only when a character is set and its rarity is not SSR.
 */
using UnityEngine;

public class AwakeningVoice : MonoBehaviour
{
    private Minerel.Model.Character character;
    public Minerel.Model.Character Character
    {
        set
        {
            character = value;
        }
    }
    public void PlayAwakeningVoice()
    {
        if (character != null && character.Rarity != Minerel.Model.RarityEnum.SSR)
        {
            Minerel.PersistentSingleton<Minerel.Manager.AudioManager>.I.PlayVoiceCard(character.CharacterMaster.soundId, "voice_003");
        }
    }
}
