/*
 * Queries the lesson manager for the shipped lessons: the subject and grade filters together match
 * exactly two keys, a key lookup returns the lesson with its axis and exercise levels, and an
 * unknown key gives null.
 */
using System.Linq;
using Host.Scenes;
using Xunit;

public class LessonsTests : EngineTest
{
    public LessonsTests() { Scenes.RegisterAll(); }

    [Fact]
    public void ShippedLessonsAreImportedAndFoundByFiltersAndKey()
    {
        Lesson[] thirdGrade = LessonsManager.GetLessons(
            new Lesson.Filter(Lesson.Param.SUBJECT, "Matemáticas"), new Lesson.Filter(Lesson.Param.GRADE, "3"));
        Assert.Equal(new[] { "MAT-3-GEO-01", "MAT-3-NUM-01" }, thirdGrade.Select(l => l.key).OrderBy(k => k));

        Lesson lesson = LessonsManager.GetLesson("MAT-4-NUM-01");
        Assert.Equal("Números", lesson.axis);
        Assert.Equal(new[] { 1, 2, 3 }, lesson.exercise.Select(e => e.level).Distinct().OrderBy(l => l));
        Assert.Null(LessonsManager.GetLesson("MAT-9-NONE"));
    }
}
