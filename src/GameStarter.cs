using UnityEngine;

/// <summary>
/// Carries the lesson the teacher chose, and the game to play, from the menu into the game scene.
/// The first one is kept across scenes; a later copy removes itself.
/// </summary>
public class GameStarter : MonoBehaviour
{
    private static GameStarter instance;

    public static GameStarter Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<GameStarter>();
            return instance;
        }
    }

    [SerializeField] private GameInfo _gameInfo;
    private Lesson _lesson;

    public Lesson lesson { get { return _lesson; } }

    public GameInfo gameInfo { get { return _gameInfo; } }

    private void Awake()
    {
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    public void SetLesson(string key)
    {
        _lesson = LessonsManager.GetLesson(key);
    }
}
