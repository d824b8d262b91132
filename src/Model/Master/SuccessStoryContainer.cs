/*
 * Names a concrete ArrayContainer type for SuccessStory, adding no members of its own.
 */
namespace Minerel.Model.Master
{
    public class SuccessStoryContainer : ArrayContainer<SuccessStory>
    {
    }
}
