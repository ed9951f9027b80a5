/*
 * Checks that a first launch asks for a language before the Manger scene loads, and that a later
 * launch with the same save skips the prompt and shows a hint.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartPicksALanguageAndLoadsGame1_ReturningStartShowsAHint()
    {
        string save = Harness.Boot(toGame: false);
        Harness.Frames(2);
        Assert.True(Scenes.Find("LanguagePop").activeSelf);
        Assert.Null(GameObject.Find("Manger"));

        // Passing true leaves the "Eng" key false.
        Scenes.Get<LoadScene>("LoadScene").SelectLanguge(true);
        Harness.Frames(40);
        Assert.NotNull(GameObject.Find("Manger"));
        Assert.False(SaveLoad.GetBool("Eng"));

        // Boots again on the save path the first boot returned, so the chosen language carries
        // over.
        Harness.Boot(toGame: false, dataPath: save);
        Harness.Frames(2);
        Assert.False(Scenes.Find("LanguagePop").activeSelf);
        Assert.True(Scenes.Find("Hint1").activeSelf || Scenes.Find("Hint2").activeSelf);
        Harness.Frames(20);
        Assert.NotNull(GameObject.Find("Manger"));
        Assert.Empty(Engine.Errors);
    }
}
