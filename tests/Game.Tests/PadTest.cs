using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using Host.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The student's pad, loaded over a game scene that holds the managers and the avatar that the feedback shows.</summary>
public abstract class PadTest : EngineTest
{
    protected PadTest()
    {
        Scenes.RegisterAll();
        Engine.RegisterScene("Game", () => { Managers.Build(); Prefabs.AvatarRenderer(); });
        Engine.LoadScene("Game");
        Engine.LoadScene(PadScene.Name, LoadSceneMode.Additive);
        Run(0.5f);
    }

    /// <summary>Serves the shipped exercises that match, one at a time, as a lesson played without a server.</summary>
    protected static List<Exercise> Serve(Func<Exercise, bool> which)
    {
        var lesson = ScriptableObject.CreateInstance<Lesson>();
        lesson.exercise = LessonsManager.GetLessons().SelectMany(l => l.exercise).Where(which).ToList();
        PadManager.Instance.TestLesson = lesson;
        PadManager.Instance.GetExercise();
        return lesson.exercise;
    }

    /// <summary>Serves the exercises given in the lessons' JSON form, as a lesson played without a server.</summary>
    protected static void ServeExercises(string exercises)
    {
        var lesson = ScriptableObject.CreateInstance<Lesson>();
        JsonUtility.FromJsonOverwrite("{\"exercise\":[" + exercises.Replace('\'', '"') + "]}", lesson);
        PadManager.Instance.TestLesson = lesson;
        PadManager.Instance.GetExercise();
    }

    protected static string Text(string path) { return Commands.Find(path).GetComponent<Text>().text; }
}
