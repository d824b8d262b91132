/*
 * Data shape for starting training: a PlayerModel holding the episode ids as a list of id lists.
 */
using System.Collections.Generic;

namespace Minerel.Model
{
	public class PlayerTrainingStart : PlayerModel
	{
		public PlayerTrainingStart()
		{
		}
		
		public PlayerTrainingStart.Training training { get; set; }

        public class Training
        {
            public Training() {}

            public List<List<int>> episodeIds{ get; set; }
        }
    }
}
