/*
 * Keeps lessons in a serializable dictionary keyed by each lesson's key, adding them from JSON
 * text assets and removing them by key. AddAxisLessons reads a "lessons" array through MiniJSON,
 * while AddLesson maps a single lesson with JsonUtility. GetLessons narrows the lessons by a chain
 * of filters, applying the first and recursing on the rest.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using MiniJSON;


[CreateAssetMenu (fileName = "LessonCollection", menuName = "ScriptableObjects/Lessons Collection")]
public class LessonCollection : ScriptableObject {

    public LessonDictionary _collection;

    public Lesson this [string key] {
        get {
            return _collection [key];
        }
    }

    /// <summary>
    /// Creates an empty dictionary when none exists, so Count and the add methods always find one.
    /// </summary>
    public LessonDictionary collection {
        get {
            if (_collection == null) {
                _collection = new LessonDictionary ();
            }
            return _collection;
        }
        set {
            _collection = value;
        }
    }

    public int Count {
        get {
            return collection.Count;
        }
    }

    public void AddAxisLessons (TextAsset JSONFile) {

		Dictionary<string, object> JSONDictionary = Json.Deserialize (JSONFile.text) as Dictionary<string, object>;
		
		List<object> lessonsArray = JSONDictionary ["lessons"] as List<object>;
		int size = lessonsArray.Count;
		for (int i = 0; i < size; i++) {
            Lesson lessonItem = ScriptableObject.CreateInstance (typeof(Lesson)) as Lesson;
            Dictionary<string, object> lessonDictionary = lessonsArray[i] as Dictionary<string, object>;
            lessonItem.UpdateWithDictionary(lessonDictionary);

            // A duplicate key stops the whole import: lessons added earlier stay, and the rest of
            // the array is skipped.
            if (collection.ContainsKey (lessonItem.key)) {
                Debug.LogError ("The collection " + this.name + " already has a " + lessonItem.key + " key.");
                return;
            }
            lessonItem.name = lessonItem.key;
            // _collection is non-null here because the collection check above created it if
            // needed.
            _collection.Add(lessonItem.key, lessonItem);
		}

        Debug.Log ("New total: " + _collection.Count);
        return;
    }

    public void AddLesson (TextAsset JSONFile) {
        Lesson lesson = ScriptableObject.CreateInstance (typeof(Lesson)) as Lesson;

        // Fills the new lesson's fields directly from the JSON; fields absent from it keep their
        // defaults.
        JsonUtility.FromJsonOverwrite (JSONFile.text, lesson);

        if (collection.ContainsKey (lesson.key)) {
            Debug.LogError ("The collection " + this.name + " already has a " + lesson.key + " key.");
            return;
        }

        lesson.name = lesson.key;
        _collection.Add (lesson.key, lesson);
    }

    public void RemoveLesson (string key) {
        Debug.Log ("Remove Lesson " + key);

        if (!collection.ContainsKey (key)) {
            Debug.LogError ("The collection " + this.name + " does not contain the key " + key);
            return;
        }

        Lesson lesson = collection[key];

        collection.Remove (key);
    }

    public void RemoveAll () {
        // Keys are copied first because removing entries while enumerating the live key collection
        // would invalidate the enumerator.
        string[] keys = collection.Keys.ToArray ();

        foreach (var key in keys) {
            RemoveLesson (key);
        }
    }

    public Lesson[] GetLessons (params Lesson.Filter[] filters) {
        return GetLessons (collection.Values.ToArray (), filters);
    }

    public static Lesson[] GetLessons (Lesson[] list, Lesson.Filter[] filters) {
        if (list == null)
            return null;

        if (filters == null)
            return list;

        if (filters.Length == 0)
            return list;

        // E.g. filters SUBJECT=a, GRADE=b: the list is cut to subject a, then recursed with
        // GRADE=b alone, whose call returns through the null-filter case.
        list = Filtrate (list, filters[0]);

        if (filters.Length == 1)
            return GetLessons (list, null);

        var newFilters = new Lesson.Filter[filters.Length - 1];
        for (int i = 0; i < newFilters.Length; i++) {
            newFilters[i] = filters[i + 1];
        }

        return GetLessons (list, newFilters);
    }

    public static Lesson[] Filtrate (Lesson[] list, Lesson.Filter filter) {

        // A NONE filter yields null, which every later GetLessons step returns unchanged.
        if (list == null || filter.type == Lesson.Param.NONE)
            return null;

        // Two passes: the first counts matches so the result array gets exactly that length, and
        // the second copies them in order.
        int size = 0;
        for (int i = 0; i < list.Length; i++) {
            if (list[i].GetParameter (filter.type) == filter.value)
                size++;
        }

        Lesson[] result = new Lesson[size];
        int k = 0;
        for (int i = 0; i < list.Length; i++) {
            if (list[i].GetParameter (filter.type) == filter.value) {
				result [k] = list [i];
				k++;
            }
        }
        return result;
    }

}
