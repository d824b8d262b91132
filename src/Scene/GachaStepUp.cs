using System;
using System.Collections.Generic;
using Minerel.Manager;
using Minerel.Model;
using UnityEngine;

namespace Minerel.Scene
{
    public class GachaStepUp : ScriptableObject
    {
        [Serializable]
        public class StepUp
        {
            public RarityEnum rarity;

            public List<StepUpWeight> weight;
        }

        [Serializable]
        public class StepUpWeight
        {
            [Range(1f, 5f)]
            public int step = 1;

            public int weight;
        }

        private static GachaStepUp instance;

        [SerializeField]
        private List<StepUp> stepUps;

        public static GachaStepUp I
        {
            get
            {
                if (instance == null)
                {
                    instance = ResourceManager.I.LoadObject<GachaStepUp>("UI/GachaStepUp", null);
                }
                return instance;
            }
        }

        public int GetStepUpNum(int rarity)
        {
            StepUp stepUp = stepUps.Find((StepUp a) => (int)a.rarity == rarity);
            int step = 1;
            // A rarity with no entry always gives step 1.
            if (stepUp == null)
            {
                return step;
            }
            StepUpWeight stepUpWeight;
            foreach (StepUpWeight item in stepUp.weight)
            {
                stepUpWeight = item;
                // For example, with weights 80 then 30, rolls of 50 then 70 return the first
                // entry's step, while rolls of 50 then 20 return the second entry's step.
                int roll = UnityEngine.Random.Range(1, 101);
                if (roll > stepUpWeight.weight)
                {
                    return step;
                }
                step = stepUpWeight.step;
            }
            return step;
        }
    }
}
