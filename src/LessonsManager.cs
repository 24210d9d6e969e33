/*
 * Keeps one LessonsManager alive across scenes and answers lesson queries through static methods.
 * Instance first finds a manager in the scene, then tries the "Lessons Manager" prefab from
 * Resources, and finally creates an empty one; it marks whichever it gets to survive scene loads.
 * Awake registers a manager that was placed in a scene in the same way. GetLesson and GetLessons
 * read the serialized LessonCollection, while SortBy and UnRepaet work only on the arrays passed
 * to them.
 */
using Framework.Audio;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the lesson collection between scenes and gives access to its lessons.
/// </summary>
public class LessonsManager : MonoBehaviour
{


    static LessonsManager instance;
    public static LessonsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LessonsManager)) as LessonsManager;
            }

            if (instance == null)
            {
                LessonsManager prefab = Resources.Load<LessonsManager>("Lessons Manager");
                if (prefab != null)
                {
                    instance = Instantiate(prefab.gameObject).GetComponent<LessonsManager>();
                    instance.name = "Lessons Manager";
                }
                else Debug.LogError("Prefab not Found in Assets/Resourses");
            }

            // This is the last resort: a bare component with no collection assigned, so GetLesson
            // then returns null.
            if (instance == null)
            {
                instance = new GameObject("Lessons Manager", typeof(LessonsManager)).GetComponent<LessonsManager>();
            }

            DontDestroyOnLoad(instance.gameObject);
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(this);
        }
    }


    [SerializeField]
    private LessonCollection _lessonCollection;

    public LessonCollection LessonCollection
    {
        get
        {
            return _lessonCollection;
        }
        set
        {
            _lessonCollection = value;
        }
    }




    public static Lesson GetLesson(string key)
    {
        // Checks for the collection before the key, so a missing collection and an unknown key
        // both yield null.
        if (Instance.LessonCollection && Instance.LessonCollection.collection.ContainsKey(key))
        {
            return Instance.LessonCollection[key];
        }
        return null;
    }

    public static Lesson[] GetLessons(params Lesson.Filter[] filters)
    {
        return Instance.LessonCollection.GetLessons(filters);
    }

    static public Lesson[] SortBy(Lesson.Param type, Lesson[] list)
    {
        // Sorts a copy, so the caller's array keeps its order. Ordinal comparison orders by
        // character code, so "B" sorts before "a".
        List<Lesson> tmp = list.ToList();

        tmp.Sort(delegate(Lesson a, Lesson b){
            return System.String.Compare(a.GetParameter(type), b.GetParameter(type), System.StringComparison.Ordinal);
        }); 

        return tmp.ToArray();
    }

    static public Lesson[] UnRepaet(Lesson.Param type, Lesson[] list)
    {
        if (list == null) return null;

        // Keeps the first lesson seen for each distinct parameter value, in input order. For
        // example, values A, B, A, C keep the first A lesson, then B, then C.
        List<Lesson> ls = new List<Lesson>();
        List<string> sList = new List<string>();

        for (int i = 0; i < list.Length; i++)
        {
            string s = list[i].GetParameter(type);
            if (!sList.Contains(s))
            {
                sList.Add(s);
                ls.Add(list[i]);
            }
        }

        return ls.ToArray();
    }

}
