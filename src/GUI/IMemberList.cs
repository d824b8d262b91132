using Minerel.Model;
using UnityEngine;

namespace Minerel.GUI
{
    /// <summary>
    /// One row of the order screen, a starting member or a bench member, showing the player's own
    /// team member or an opponent's.
    /// </summary>
    public interface IMemberList
    {
        int MyBattingOrder { get; set; }

        Canvas MyCanvas { get; }

        CharacterListItemRectangular CharacterImageListItem { get; }

        void Display(TeamCharacter charaData);

        void DisplayEnemy(EnemyCharacter charaData);

        void DisplayCaptainImage(bool isCaptain);

        bool IsBenchMember();

        void SetMask(bool toSet, bool isPitcher = false, int pitcherTurn = 0);

        void SetPlusButtonRaycast(bool isSet);
    }
}
