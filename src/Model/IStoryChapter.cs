using System.Collections.Generic;

namespace Minerel.Model
{
    /// <summary>
    /// A task that fetches a story chapter list.
    /// </summary>
    public interface IStoryChapter
    {
        List<Chapter> GetResult();
    }
}
