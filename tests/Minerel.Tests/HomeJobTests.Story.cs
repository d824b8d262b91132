/*
 * Plays the first main-story section twice and checks its reward is granted once. The test goes
 * from the home page's menu to the main chapters, opens the first chapter's four sections and
 * checks that the locked second section opens nothing. Play drives the story player through its
 * line, choice and ending and returns the line the choice led to, and At looks objects up by exact
 * child names while the story player builds its tree.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Minerel.Tests
{
    /// <summary>Job 19 from the player's start: the main story's list and a section played in the story player.</summary>
    public partial class HomeJobTests
    {
        [Fact]
        public void MainSectionPlaysItsChoiceToTheEndAndGrantsItsRewardOnce()
        {
            StartAfterTutorial();
            PassLoginBonus();
            // Stars are read first; with a 10-star reward granted once, a header of 500 here must
            // read 510 at the end.
            int stars = int.Parse(Text(Home(), "commonHeader/StarCoin/starText"));
            Click(Find(Home(), "commonHeader/GlobalMenuButton"));
            Until(() => Root("MyPage", "GlobalMenuDialog(Clone)") != null);
            Click(Find(Root("MyPage", "GlobalMenuDialog(Clone)"), "storyListButton"));
            Until(() => Root("StoryListTop", "StoryListTopScene") != null);
            Click(Find(Root("StoryListTop", "StoryListTopScene"), "mainStoryButton"));
            // The wait ends only when the chapter content has exactly two children.
            Until(() => Root("StoryList", "StoryListScene")?.transform.Find("mainChapter/gridViewController/Content")?.childCount == 2);
            var list = Root("StoryList", "StoryListScene");
            Assert.Equal("A new club", Text(list, "mainChapter/gridViewController/Content/listItemPrefab(Clone)/chapterTitle"));
            Click(Find(list, "mainChapter/gridViewController/Content/listItemPrefab(Clone)/button"));
            var sections = Find(list, "mainSection/gridViewController/Content");
            Until(() => sections.transform.childCount == 4);
            Assert.Equal("Section 1  The empty ground", Text(sections, "listItemPrefab(Clone)/chapterTitle"));

            // The second section is locked: a tap opens nothing.
            Click(Find(sections, "listItemPrefab(Clone)#1/button"));
            Run(1f);
            // One second after the tap on the locked section, no story scene root may exist.
            Assert.Null(Root("CharagekiMain", "CharagekiMainScene"));

            Click(Find(sections, "listItemPrefab(Clone)/button"));
            Assert.Equal("Good. Torn nets lose balls.", Play(2));
            Until(() => Root("StoryList", "AcceptItemDialog(Clone)") != null);
            Assert.Equal("x10", Text(Root("StoryList", "AcceptItemDialog(Clone)"), "amount"));
            Assert.Equal("Section 2  Recruits", Text(sections, "listItemPrefab(Clone)#1/chapterTitle"));
            Click(Find(Root("StoryList", "AcceptItemDialog(Clone)"), "button"));

            // Read, it plays again (the other choice) without a second reward.
            Click(Find(sections, "listItemPrefab(Clone)/button"));
            Assert.Equal("Good. A clean infield makes clean plays.", Play(1));
            Until(() => Root("CharagekiMain", "CharagekiMainScene") == null);
            Run(2f);
            // The second play gives the other choice's line; after the story closes and two more
            // seconds pass, no reward dialog may be present.
            Assert.Null(Root("StoryList", "AcceptItemDialog(Clone)"));
            Click(Find(list, "commonHeader/GlobalMenuButton"));
            Until(() => Root("StoryList", "GlobalMenuDialog(Clone)") != null);
            Click(Find(Root("StoryList", "GlobalMenuDialog(Clone)"), "myPageButton"));
            Assert.Equal((stars + 10).ToString(), Text(Home(), "commonHeader/StarCoin/starText"));
        }

        /// <summary>The story of the first section, its speaker and character shown, its choice taken; answers the
        /// line that the choice led to, tapped on to the story's end.</summary>
        string Play(int choice)
        {
            // Polling with At keeps the wait from adding blanks to a tree that is still being
            // built.
            Until(() => At(Root("CharagekiMain", "CharagekiMainScene"), "canvas/CharagekiBaseObject/line") != null);
            var story = Root("CharagekiMain", "CharagekiMainScene");
            Assert.Equal("Nobody is on the ground yet. It is just the two of us.", Text(story, "canvas/CharagekiBaseObject/line"));
            Assert.Equal("Coach Aya", Text(story, "canvas/CharagekiBaseObjectFrame/MessageWindowBase/textName"));
            Assert.NotNull(Find(story, "canvas/CharagekiBaseObject/chara").GetComponent<Image>().sprite);
            Click(Find(story, "ButtonScreenTap"));
            Until(() => At(story, "CharagekiSelectorDefault(Clone)") != null);
            Assert.Equal("Mend the nets", Text(story, "CharagekiSelectorDefault(Clone)/selectButtons#1/Text"));
            // A choice of 1 taps selectButtons, and any other value taps selectButtons#1, the
            // button whose text was just checked.
            Click(Find(story, "CharagekiSelectorDefault(Clone)/selectButtons" + (choice == 1 ? "" : "#1")));
            Until(() => Text(story, "canvas/CharagekiBaseObject/line") != "Where do we start?");
            // The line is captured once it has changed from the text before the choice, and before
            // the final tap ends the story.
            string line = Text(story, "canvas/CharagekiBaseObject/line");
            Click(Find(story, "ButtonScreenTap"));
            return line;
        }

        /// <summary>The object at a path, or null; unlike Transform.Find, it makes no blank where one is missing.</summary>
        static GameObject At(GameObject root, string path)
        {
            // A null root gives null at once, and once a step finds nothing every later step stays
            // null.
            var at = root?.transform;
            foreach (var name in path.Split('/'))
            {
                // Only direct children are searched and the first match wins; a segment such as
                // item#1 is compared literally. For "a/b", a root without child a gives null
                // without searching for b.
                at = at?.Cast<Transform>().FirstOrDefault(c => c.name == name);
            }
            return at?.gameObject;
        }
    }
}
