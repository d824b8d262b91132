namespace Minerel.Model
{
    /// <summary>
    /// イベントの説明
    /// </summary>
    public class EventMatchDescription
    {
        public string content;
    }
}
