/*
 * Master record holding twelve integer potential values keyed by id. ToModel wraps each value in
 * its own PotentialRank and sets it on a new Potential under the property of the matching name, so
 * the raw integers stay in the record while callers work with rank objects.
 */
using System;

namespace Minerel.Model.Master
{
    [Serializable]
    public class CharacterPotential : IMasterRecordKey
    {
        public int id;
        public int willpower;
        public int durability;
        public int lucky;
        public int intelligence;
        public int throwing;
        public int baseRunning;
        public int baseStealing;
        public int leadership;
        public int resiliency;
        public int stretch;
        public int sharpness;
        public int quick;

        public int RecordKey => id;

        /// <summary>
        /// Each call builds a fresh Potential with fresh ranks, so callers never share one result
        /// object; a field added to the record needs its own line here, or the matching Potential
        /// property keeps its default.
        /// </summary>
        public Potential ToModel()
        {
            var potential = new Potential();
            potential.Willpower = new PotentialRank(this.willpower);
            potential.Durability = new PotentialRank(this.durability);
            potential.Lucky = new PotentialRank(this.lucky);
            potential.Intelligence = new PotentialRank(this.intelligence);
            potential.Throwing = new PotentialRank(this.throwing);
            potential.BaseRunning = new PotentialRank(this.baseRunning);
            potential.BaseStealing = new PotentialRank(this.baseStealing);
            potential.Leadership = new PotentialRank(this.leadership);
            potential.Resiliency = new PotentialRank(this.resiliency);
            potential.Stretch = new PotentialRank(this.stretch);
            potential.Sharpness = new PotentialRank(this.sharpness);
            potential.Quick = new PotentialRank(this.quick);
            return potential;
        }
    }
}
