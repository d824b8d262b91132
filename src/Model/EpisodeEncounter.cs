namespace Minerel.Model
{
    /// <summary>
    /// An episode that a training run meets at a month and turn.
    /// </summary>
    public class EpisodeEncounter
    {
        public int id;
        public int monthId;
        public int turn;
        public int episodeId;
    }
}
