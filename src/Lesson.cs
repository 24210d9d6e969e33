/*
 * Holds one lesson's descriptive fields and its exercises as a ScriptableObject, filled from a
 * parsed JSON dictionary by UpdateWithDictionary. RandomExercise, NextExercise and LastExercise
 * share a non-serialized stack of shown exercise indices. Each pushes the index it returns, so
 * stepping forward and back follows that history. Star ratings are stored in PlayerPrefs under the
 * lesson key and can only be raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[Serializable]
public class Lesson : ScriptableObject {

	public enum Param {
		NONE,
		KEY,
		SUBJECT,
		AXIS,
		GRADE,
		LESSON,
		ORDER,
		TITLE,
		OBJECTIVE
	}

    /// <summary>
    /// A parameter and the exact value a lesson must have for it; LessonCollection.Filtrate keeps
    /// lessons whose GetParameter result equals value.
    /// </summary>
    public struct Filter {
        public Param type;
        public string value;

        public Filter (Param type, string value) {
            this.type = type;
            this.value = value;
        }
    }

    public string key;

    public string language;
    public string model;
    public string subject;
    public string axis;
    public string grade;
    public string lesson;
    public string order;
    public string title;
    public string objective;

    public List<Exercise> exercise;


    /// <summary>
    /// Kept out of serialization; LastExercises creates the stack on first access when the field is
    /// null.
    /// </summary>
    [NonSerialized]
    Stack<int> _lastExercises;

    Stack<int> LastExercises {
        get {
            if (_lastExercises == null)
                _lastExercises = new Stack<int>();

            return _lastExercises;
        }
    }

    public Lesson () : base () { }

    public Lesson (string subject, string grade, string title, string axis, string lesson, string objective, string order) {

        this.title = title;
        this.subject = subject;
        this.grade = grade;
        this.axis = axis;
        this.lesson = lesson;
        this.objective = objective;
        this.order = order;

        exercise = new List<Exercise> ();
    }

    /// <summary>
    /// Fields whose key is missing or of another type keep their current values, but the exercise
    /// list is always replaced.
    /// </summary>
    public void UpdateWithDictionary (Dictionary<string, object> info) {
        AddKey<string> ("key", ref key, info);
        AddKey<string> ("language", ref language, info);
        AddKey<string> ("model", ref model, info);
        AddKey<string> ("subject", ref subject, info);
        AddKey<string> ("axis", ref axis, info);
        AddKey<string> ("grade", ref grade, info);
        AddKey<string> ("lesson", ref lesson, info);
        AddKey<string> ("order", ref order, info);
        AddKey<string> ("title", ref title, info);
        AddKey<string> ("objective", ref objective, info);

        exercise = new List<Exercise> ();

		if (info.ContainsKey ("exercise")) {
            Debug.Log("exercise: " + info ["exercise"]);
            // The entry is expected to be a List<object> of dictionaries, each turned into an
            // Exercise in order.
            List<object> array = info ["exercise"] as List<object>;
			int size = array.Count;
			for (int i = 0; i < size; i++) {
				Exercise item = new Exercise();
				Dictionary<string, object> exerciseDictionary = array [i] as Dictionary<string, object>;
                item.UpdateWithDictionary (exerciseDictionary);
                exercise.Add(item);
			}
		}else {
            Debug.Log("NO EXERCISES?!");
        }
    }

    public void AddKey<T> (string key, ref T target, Dictionary<string, object> info) {
        // Copies only a present, non-null value of type T; e.g. a numeric "order" leaves the
        // string field untouched.
        if (info.ContainsKey (key) && info [key] != null && info [key] is T) {
            target = (T)info [key];
        }
    }

	public Exercise RandomExercise () {
		if (exercise.Count <= 0)
			return null;
		
        int ri = 0;
		// Re-rolls while the pick equals the index on top of the history, so with two or more
		// exercises it won't repeat the last shown one; a single exercise returns index 0.
		do {
            ri = UnityEngine.Random.Range (0, exercise.Count);
		} while (
		         	exercise.Count > 1 &&
		         	LastExercises.Count > 0 &&
		            LastExercises.Peek () == ri
		);

        

        LastExercises.Push (ri);

        return exercise [ri];
	}

    public Exercise NextExercise () {

        if (exercise.Count <= 0)
            return null;

        int ni = 0;
        if (LastExercises.Count > 0) {
            ni = LastExercises.Peek ();
            // Wraps to the start: with 3 exercises and 2 on top, 0 is returned; an empty history
            // also starts at 0.
            ni = (ni + 1) >= exercise.Count ? 0 : ni + 1;
        } else {
            ni = 0;
        }

        LastExercises.Push(ni);

        return exercise[ni];
    }

    /// <summary>
    /// Discards the current index and shows the one pushed before it. When nothing was pushed
    /// before it, steps back from the current index (0 with no history) and wraps, e.g. from 0 to
    /// Count - 1.
    /// </summary>
    public Exercise LastExercise () {

        if (exercise.Count <= 0)
            return null;

        // E.g. history 0,1 (top 1): both are popped and 0 pushed back; a history of just 2 with 3
        // exercises gives 1.
        int li = LastExercises.Count > 0 ? LastExercises.Pop() : 0;
        if (LastExercises.Count > 0) {
            li = LastExercises.Pop();
        } else {
            li = (li - 1) >= 0 ? li - 1 : exercise.Count - 1;
        }

        LastExercises.Push(li);

        return exercise[li];
    }

    public override string ToString () {

        return "\nKey: " + key +
            "\n\tLanguage: " + language +
            "\n\tModel: " + model +
            "\n\tSubject: " + subject +
            "\n\tAxis: " + axis +
            "\n\tGrade: " + grade +
            "\n\tLesson: " + lesson +
            "\n\tOrder: " + order +
            "\n\tTitle: " + title +
            "\n\tObjective: " + objective +
            "\n\tExercises: " + (exercise != null ? exercise.Count.ToString () : string.Empty);
    }

    public string GetParameter (Param type) {
        switch (type) {
            case Param.KEY:
                return key;
            case Param.SUBJECT:
                return subject;
            case Param.AXIS:
                return axis;
            case Param.GRADE:
                return grade;
            case Param.LESSON:
                return lesson;
            case Param.ORDER:
                return order;
            case Param.TITLE:
                return title;
            // OBJECTIVE has no case here, so it falls to default and also yields an empty string.
            case Param.NONE:
                return string.Empty;
            default:
                return string.Empty;
        }
    }

	public void SetStars (int stars) {
    int currentStars = this.GetStars ();
    // GetInt gives 0 for a lesson never rated, so any positive score is stored the first time.
    if (stars > currentStars)
		    PlayerPrefs.SetInt ("lesson_" + key, stars);
	}

	public int GetStars () {
		return PlayerPrefs.GetInt ("lesson_" + key);
	}
}
