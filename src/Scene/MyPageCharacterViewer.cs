/*
 * Shows one character at a time on the my page screen, from a list with the player's my page
 * favorite first and then the team's starting members. Init wires the buttons, builds that list,
 * passes it to the back image and shows index 0. Paging wraps the index, updates the label, its
 * animation and the back image, then plays the new character's voice. The full screen toggle hides
 * or shows the non-character objects.
 */
using Minerel.GUI;
using Minerel.Manager;
using Minerel.Model;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Minerel.Scene
{
 public class MyPageCharacterViewer : MonoBehaviour
 {
  [SerializeField] private MypageCharacterBackImage backImage;
  [SerializeField] private Button screenButton;
  [SerializeField] private MyPageCharacterVoice voice;
  [SerializeField] private Button fullScreen;
  [SerializeField] private Button rightPage;
  [SerializeField] private Button leftPage;
  [SerializeField] private Text characterType;
  [SerializeField] private Animator characterTypeAnimator;

  [SerializeField] private GameObject[] nonCharacterObjects;

  /// <summary>
  /// Index into characters of the shown entry, wrapped by Paging; index 0 is always labelled as the
  /// favorite.
  /// </summary>
  private int currentCharaSuffix;

  private Minerel.Model.Master.Character currentCharacter;
  private List<Minerel.Model.Master.Character> characters;
  private bool isFullScreen;

  public void Init()
  {
   fullScreen.OnOneClick(() =>
   {
    PlayVoice();
    OnFullScreen();
   });
   rightPage.OnOneClick(() => { OnPagingToRight(); });
   leftPage.OnOneClick(() => { OnPagingToLeft(); });
   // The first handler pages right and the second pages left.
   screenButton.OnDrag(() => OnPagingToRight(), () => OnPagingToLeft());
   ///マイページの地面をタップしたら、全画面_ボイス再生。
   screenButton.OnOneClick(() =>
   {
    PlayVoice();
    // Tapping while in full screen leaves it; tapping in the normal view only plays the voice.
    if (isFullScreen) OnFullScreen();
   });
   GetStamenAndFavorite();
   backImage.Init(characters);
   SetDisplayCharacter();
  }

  ///<summary> ボイスを再生 </summary>
  public void PlayVoice()
  {
   if (currentCharacter == null) return;
   voice.PlayVoice(currentCharacter);
  }

  private void GetStamenAndFavorite()
  {
   characters = Player.Mypage.Get.mypage.GetMypageCharacters(GetCharacterIds());
  }

  /// <summary>
  /// Builds master character ids in display order: the my page favorite first if the player owns
  /// it, then each starting member except the one that is the favorite, so it is not listed twice.
  /// Matching uses the owned character's unique id, while the returned values are master character
  /// ids.
  /// </summary>
  private List<int> GetCharacterIds()
  {
   List<int> characterIds = new List<int>();
   List<ulong> stamenIds =
    Player.Team.Get.order.GetStartingMembers().Select(stamen => stamen.id).ToList();

   List<Character> characters = Player.Character.Get.characters;
   int mypageFavoriteId = Player.Mypage.Get.mypage.playerMypageCharacterId;
   var favorite = characters.Find(a => a.characterId == mypageFavoriteId);
   ulong favoriteId = 0;
   if (favorite != null)
   {
    characterIds.Add(favorite.characterId);
    favoriteId = favorite.id;
   }

   foreach (ulong id in stamenIds)
   {
    if (id == favoriteId) continue;
    var c = characters.Find(a => a.id == id);
    characterIds.Add(c.characterId);
   }

   return characterIds;
  }

  private void OnFullScreen()
  {
   isFullScreen = !isFullScreen;
   foreach (var o in nonCharacterObjects)
   {
    o.SetActive(!isFullScreen);
   }
  }

  private void OnPagingToRight()
  {
   Paging(PagingDirection.Right);
  }

  private void OnPagingToLeft()
  {
   Paging(PagingDirection.Left);
  }

  private void Paging(PagingDirection direction)
  {
   PersistentSingleton<AudioManager>.I.StopVoice();
   switch (direction)
   {
    case PagingDirection.Right:
     currentCharaSuffix++;
     // With 3 characters, paging right from index 2 wraps to 0 and paging left from 0 wraps to 2;
     // with an empty list no index is valid and SetDisplayCharacter returns early.
     if (currentCharaSuffix >= characters.Count) currentCharaSuffix = 0;
     break;
    case PagingDirection.Left:
     currentCharaSuffix--;
     if (currentCharaSuffix < 0) currentCharaSuffix = characters.Count - 1;
     break;
   }
   SetDisplayCharacter();
   PlayVoice();
  }

  private void SetDisplayCharacter()
  {
   if (currentCharaSuffix < 0 || currentCharaSuffix >= characters.Count) return;
   currentCharacter = characters[currentCharaSuffix];
   characterType.text = currentCharaSuffix == 0
    ? NonMonoSingleton<Localize>.I.Get("MyPageDisplayFavorite")
    : NonMonoSingleton<Localize>.I.Get("MyPageDisplayStamen");

   AnimatorStateInfo currentStatus = characterTypeAnimator.GetCurrentAnimatorStateInfo(0);
   characterTypeAnimator.Play(currentStatus.shortNameHash, 0, 0);
   backImage.Set(currentCharacter);
  }

  private enum PagingDirection { Right, Left }
 }
}
