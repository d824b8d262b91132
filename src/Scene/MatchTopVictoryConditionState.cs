/*
 * Thin MonoBehaviour that hands victory-condition data, with an inspector-set parent and prefab,
 * to VictoryCondition.State.Show.
 */
using UnityEngine;
using UnityEngine.UI;
using Minerel.Manager;
using Minerel.GUI;
using Minerel.Match;
using VictoryCondition = Minerel.Match.VictoryCondition;

namespace Minerel.Scene
{
    public class MatchTopVictoryConditionState : MonoBehaviour
    {
        [SerializeField] GameObject statePosition;
        [SerializeField] GameObject statePrefab;

        public void Show(VictoryCondition.Data data)
        {
            VictoryCondition.State.Show(data, statePosition, statePrefab);
        }

    }
}
