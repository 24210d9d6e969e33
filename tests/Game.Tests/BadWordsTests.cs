/*
 * Checks that banned words disguised with accents, digits or symbols are caught, that a plain name
 * passes, and that markup tags are stripped.
 */
using Xunit;

public class BadWordsTests : EngineTest
{
    [Fact]
    public void DisguisedBannedWordsAreFoundAndCleanWordsPass()
    {
        Assert.True(BadWordsChecker.IsBadWord("Tónt0"));
        Assert.True(BadWordsChecker.IsBadWord("es !diota"));
        Assert.False(BadWordsChecker.IsBadWord("Valentina"));
    }

    [Fact]
    public void TagsAreRemoved()
    {
        Assert.Equal("hola", BadWordsChecker.RemoveTags("<b>hola</b>"));
    }
}
