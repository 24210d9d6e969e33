/*
 * Builds exercise batteries from a lesson's exercises, with a size, a level and a shuffle flag.
 * The tests check which exercises a battery holds, the order it serves them in, and when it counts
 * as answered.
 */
using System.Linq;
using Host.Scenes;
using UnityEngine;
using Xunit;

public class ExerciseBatteryTests : EngineTest
{
    public ExerciseBatteryTests() { Scenes.RegisterAll(); }

    static Lesson LoadLesson()
    {
        var lesson = (Lesson)ScriptableObject.CreateInstance(typeof(Lesson));
        // Exercises a and d are level 1 and b and c are level 2. Level 0 is expected to take all
        // four.
        JsonUtility.FromJsonOverwrite(@"{""key"":""M1"",""exercise"":[
            {""id"":""a"",""level"":1},{""id"":""b"",""level"":2},{""id"":""c"",""level"":2},{""id"":""d"",""level"":1}]}", lesson);
        return lesson;
    }

    [Fact]
    public void BatteryOfALevelHoldsEachOfItsExercisesOnceAndServesThemUntilAllAreAnswered()
    {
        Lesson lesson = LessonsManager.GetLesson("MAT-4-NUM-01");
        string[] levelTwo = lesson.exercise.Where(e => e.level == 2).Select(e => e.id).OrderBy(id => id).ToArray();
        // As GameManager.GetBattery builds it: every exercise of the lesson, the chosen level, shuffled.
        for (int i = 0; i < 200; i++)
            Assert.Equal(levelTwo, new ExerciseBattery(lesson.exercise, lesson.exercise.Count, 2, true).battery.Select(e => e.id).OrderBy(id => id));

        var battery = new ExerciseBattery(lesson.exercise, lesson.exercise.Count, 2, true);
        // The query is lazy: each element serves and answers one exercise, so the ToList below
        // drives one round per battery entry.
        var served = battery.battery.Select(_ => { Exercise e = battery.GetExercise(); battery.AnsweredExercise(); return e.id; });
        Assert.Equal(levelTwo, served.ToList().OrderBy(id => id));
        Assert.True(battery.isAnswered);
        Assert.Null(battery.GetExercise());
    }

    [Fact]
    public void LevelZeroTakesEveryExerciseAndRepeatsTheUnansweredInOrder()
    {
        Lesson lesson = LoadLesson();
        var battery = new ExerciseBattery(lesson.exercise, lesson.exercise.Count, 0, true);

        string[] round = Enumerable.Range(0, 4).Select(_ => battery.GetExercise().id).ToArray();
        Assert.Equal(new[] { "a", "b", "c", "d" }, round.OrderBy(id => id));
        // Nothing has been answered, so the fifth call is expected to start the same shuffled
        // round again.
        Assert.Equal(round[0], battery.GetExercise().id);
        Assert.False(battery.isAnswered);
    }

    [Fact]
    public void ABatteryLargerThanItsLessonRepeatsExercisesUntilEveryCopyIsAnswered()
    {
        Lesson lesson = LoadLesson();
        // A size of 6 over four exercises means copies are repeated, and six answers are expected
        // to finish the battery.
        var battery = new ExerciseBattery(lesson.exercise, 6, 0, true);

        for (int i = 0; i < 6; i++)
        {
            Assert.NotNull(battery.GetExercise());
            battery.AnsweredExercise();
        }
        Assert.True(battery.isAnswered);
    }

    [Fact]
    public void AnExerciseRemovedFromTheMiddleTakesItsAnsweredFlagWithIt()
    {
        Lesson lesson = LoadLesson();
        // The battery is not shuffled, so exercises are served in lesson order: a, b, c, d.
        var battery = new ExerciseBattery(lesson.exercise, lesson.exercise.Count, 0, false);

        Assert.Equal("a", battery.GetExercise().id);
        battery.AnsweredExercise();
        // Removing c after a has been answered must not move a's answered flag onto another entry,
        // leaving b and d to serve.
        battery.RemoveExercise(lesson.exercise[2]);
        foreach (string id in new[] { "b", "d" })
        {
            Assert.False(battery.isAnswered);
            Assert.Equal(id, battery.GetExercise().id);
            battery.AnsweredExercise();
        }
        Assert.True(battery.isAnswered);
    }
}
