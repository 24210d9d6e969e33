using Framework.Audio;
using Framework.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using Dorreria;
using Dorreria.Networking;
using Dorreria.Games.Manager;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// It manages a game.
/// </summary>
[RequireComponent(typeof(TeamsManager))]
public class GameManager : MonoBehaviour
{
    #region SINGLETON PATTERN
    /// <summary>
    /// Cached by the Instance getter or by Awake; stays null until one of them finds a GameManager
    /// in the scene.
    /// </summary>
    private static GameManager instance; //Instancia privada.

    /// <summary>
    /// Instancia pública y global de Game Manager.
    /// Puede ser llamado desde cualquier parte del juego.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Lazy lookup, so callers that run before this Awake still get the scene object;
                // the result is still null when no GameManager exists.
                instance = FindObjectOfType(typeof(GameManager)) as GameManager;//Si el game manager está en la escena, lo utiliza.
            }
            return instance;
        }
    }

    /// <summary>
    /// Retorna si hay una instancia de GameManager en la escena.
    /// </summary>
    public static bool InstanceExist { get { return instance != null; } }
    #endregion

    [SerializeField] private UserKind _user;
    [SerializeField] private string studentsMenu;
    [SerializeField] private string teachersMenu;
    [SerializeField] private string simulationMenu;
    [SerializeField] public int levelSelected;

    [SerializeField, Header("UI Elements")] private GameObject canvas;
    [SerializeField] private TeamProgressWidget teamWidget;

    [SerializeField, Header("Victory Audio")] private AudioClip winMusic;
    [SerializeField] private AudioClip drawMusic;
    /// <summary>
    /// The loop of the pause, which also follows the victory and draw clips.
    /// </summary>
    [SerializeField] private AudioClip pauseMusic;
    [SerializeField] private AudioMixerGroup output;
    private AudioSource audioSource;

    private GameInfo _gameInfo;
    private Lesson _lesson;
    private PlayerController _localPlayer;
    private GameState _state;
    private bool _isSimulation;
    private bool _isServer;
    private MusicPlayer musicPlayer;

    private TeamsManager _teamsManager;

    private Team _winner;

    #region PROPERTIES
    /// <summary>
    /// Retorna al jugador local.
    /// </summary>
    public PlayerController localPlayer
    {
        get { return _localPlayer; }
        set
        {
            // A server-side PlayerController is refused here, so _isServer is only ever cleared
            // for a client's own player.
            if (value.isServer)
            {
                Debug.Log("Something wrong is happening.");
                return;
            }

            _isServer = false;
            _localPlayer = value;
            // Setup runs as a coroutine because it waits frames between the requests it sends.
            StartCoroutine(SetUpLocalPlayer());
        }
    }

    /// <summary>
    /// Obtiene la lección cargada por el docente.
    /// </summary>
    public Lesson lesson
    {
        get
        {
            return _lesson;
        }
        set
        {
            // A null lesson is still stored and still raises lessonChanged; title then yields an
            // empty string.
            if (value == null)
                Debug.Log("No Lesson!");

            _lesson = value;

            //Set lesson for all players connected.
            if (isServer && localPlayer == null)
            {
                foreach (var player in playersList)
                    player.SetLesson();
            }

            if (lessonChanged != null)
                lessonChanged.Invoke(title);
        }
    }

    /// <summary>
    /// Retorna la información de la partida.
    /// </summary>
    public GameInfo info { get { return _gameInfo; } set { _gameInfo = value; } }

    /// <summary>
    /// Retorna si el modo de juego es simulación.
    /// <para>True si no hay un matchmaker.</para>
    /// </summary>
    public bool isSimulation { get { return _isSimulation; } }

    /// <summary>
    /// Retorna si es el host/server de la partida.
    /// Aplica para multijugador.
    /// </summary>
    public bool isServer { get { return _isServer; } }

    /// <summary>
    /// Retorna el estado actual del juego.
    /// </summary>
    public GameState state { get { return _state; } }

    /// <summary>
    /// Retorna el rol del jugador actual.
    /// </summary>
    public UserKind user { get { return _user; } }

    /// <summary>
    /// Retorna la lista de equipos.
    /// </summary>
    public List<Team> teamsList
    {
        get
        {
            if (_teamsManager)
                return _teamsManager.teamsList;
            return null;
        }
    }

    /// <summary>
    /// Retorna la lista de jugadores.
    /// </summary>
    public List<PlayerController> playersList { get { return _teamsManager.playersList; } }

    /// <summary>
    /// Retorna el equipo ganador, si existe.
    /// </summary>
    public Team winner { get { return _winner; } }

    /// <summary>
    /// Retorna el título de la lección.
    /// </summary>
    public string title { get { return _lesson != null ? _lesson.title : ""; } }

    /// <summary>
    /// Retorna la materia de la lección.
    /// </summary>
    public string subject { get { return _lesson.subject; } }
    #endregion

    #region EVENTS
    /// <summary>
    /// Notifica cuando la lección cambia.
    /// </summary>
    public Action<string> lessonChanged;

    /// <summary>
    /// Notifica cuando el estado del juego cambia.
    /// </summary>
    public Action<GameState> stateChanged;

    /// <summary>
    /// Notifica cuando un jugador se unió a la partida.
    /// </summary>
    public Action<PlayerController> playerAdded;

    /// <summary>
    /// Notifica cuando un jugador salió de la partida.
    /// </summary>
    public Action<PlayerController> playerDeleted;

    /// <summary>
    /// Notifica cuando un equipo se agregó a la lista.
    /// </summary>
    public Action<Team> teamAdded;

    /// <summary>
    /// Notifica cuando un equipo se eliminó de la lista.
    /// </summary>
    public Action<Team> teamDeleted;

    /// <summary>
    /// Notifica el resultado de un ejercicio.
    /// </summary>
    public Action<AnswerSlighter, PlayerController> exerciseAnswered;

    /// <summary>
    /// Notifica cuando una barrera fue desbloqueada.
    /// </summary>
    public Action<string> barFilled;

    /// <summary>
    /// Notifica cuando se acabó el tiempo para desbloquear una barrera.
    /// </summary>
    public Action timeOut;

    #region Adding Events
    /// <summary>
    /// Cambia el estado del juego, y notifica el cambio a unos posibles subscritores.
    /// </summary>
    /// <param name="state"></param>
    public void ChangeState(GameState state)
    {
        // The state is stored before ManageTime and ManageAudio run, because both read the state
        // property; subscribers are told last.
        _state = state;
        ManageTime();
        ManageAudio();
        if (stateChanged != null)
            stateChanged.Invoke(state);
    }

    /// <summary>
    /// Notifica que se ha unido un jugador.
    /// </summary>
    /// <param name="player"></param>
    public void PlayerAdded(PlayerController player)
    {
        if (playerAdded != null)
            playerAdded.Invoke(player);
    }

    /// <summary>
    /// Notifica que un jugador se ha eliminado de la partida.
    /// </summary>
    /// <param name="player"></param>
    public void PlayerDeleted(PlayerController player)
    {
        if (playerDeleted != null)
            playerDeleted.Invoke(player);
    }

    /// <summary>
    /// Notifica que un equipo se ha añadido a la lista.
    /// </summary>
    /// <param name="team"></param>
    public void TeamAdded(Team team)
    {
        if (teamAdded != null)
            teamAdded.Invoke(team);
    }

    /// <summary>
    /// Notifica que un equipo ha sido eliminado de la lista.
    /// </summary>
    /// <param name="team"></param>
    public void TeamDeleted(Team team)
    {
        if (teamDeleted != null)
            teamDeleted.Invoke(team);
    }

    /// <summary>
    /// Notifica que un equipo ha desbloqueado una barrera.
    /// </summary>
    /// <param name="team"></param>
    public void BarFilled(string team)
    {
        if (barFilled != null)
            barFilled.Invoke(team);

        // Fades the music out over 3 seconds once a team unlocks a barrier; a timeout cuts it
        // within half a second.
        MusicPlayer.Instance.Stop(3);
    }

    /// <summary>
    /// Notifica que ha acabado el tiempo para desbloquear una barrera.
    /// </summary>
    public void TimeOut()
    {
        if (timeOut != null)
            timeOut.Invoke();

        // Goes through MusicPlayer.Instance, not the musicPlayer field taken in Awake.
        MusicPlayer.Instance.Stop(.5f);
    }

    /// <summary>
    /// Notifica que un juagdor ha contestado un ejercicio.
    /// </summary>
    public void ExerciseAnswered(AnswerSlighter answer, PlayerController player)
    {
        if (exerciseAnswered != null)
            exerciseAnswered.Invoke(answer, player);
    }
    #endregion
    #endregion

    private void Awake()
    {
        // Keeps the first instance; a later duplicate removes only this component, not its
        // GameObject.
        if (instance == null)
            instance = this;//La instancia es igual al objeto en la escena si no existe una instancia.
        else if (Instance != this)
            Destroy(this);//Destruimos el componente para asegurarnos que no hayan múltiples instancias en la escena.

        musicPlayer = GetComponent<MusicPlayer>();

        _teamsManager = GetComponent<TeamsManager>();
        // With no PlayerNetwork in the scene the game runs as a simulation, with no matchmaker.
        _isSimulation = PlayerNetwork.Instance ? false : true;

        if (!isSimulation)
        {
            // Online play needs GameStarter, MatchMaker and PlayerData to exist already; a missing
            // one throws here.
            _lesson = GameStarter.Instance.lesson;
            _gameInfo = MatchMaker.Instance.game;
            _user = PlayerData.Instance.data.kind;
        }
        else
        {
            if (GameStarter.Instance)
            {
                _lesson = GameStarter.Instance.lesson;
                _gameInfo = GameStarter.Instance.gameInfo;
            }
            // A simulation always runs as the teacher, so it also acts as the server below.
            _user = UserKind.TEACHER;
        }

        _isServer = _user == UserKind.TEACHER;
        _state = GameState.Loading;

        // A separate AudioSource plays the pause loop and the victory clips, apart from the
        // MusicPlayer, and routes them through the given mixer group.
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.outputAudioMixerGroup = output;
        audioSource.clip = pauseMusic;
        audioSource.loop = true;
    }

    private void Start()
    {
        // && binds tighter than ||, so a teacher gets the canvas enabled whenever it is inactive
        // or the game is a simulation.
        if (!canvas.activeSelf && user == UserKind.TEACHER || (isSimulation && user == UserKind.TEACHER))
            StartCoroutine(EnableCanvas());
    }

    private void OnEnable()
    {
        // Only the host reads the stored level; clients keep the serialized value.
        if (isServer)
            levelSelected = PlayerPrefs.GetInt("Level Selected");
    }

    /// <summary>
    /// El Game Manager prepara la batería de ejercicios de la lección actual.
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public ExerciseBattery GetBattery(int level)
    {
        if (_lesson == null)
        {
            Debug.LogError("The Manager has not lesson.");
            // An empty battery counts as finished, so no exercise is served.
            return new ExerciseBattery(new List<Exercise>(), 0, level, true);
        }
        // Every exercise of the lesson is requested; the level filter and shuffling happen inside
        // ExerciseBattery.
        return new ExerciseBattery(_lesson.exercise, _lesson.exercise.Count, level, true);
    }

    /// <summary>
    /// Agrega un jugador a la lista de jugadores.
    /// </summary>
    /// <param name="player"></param>
    public void AddPlayer(PlayerController player)
    {
        bool exist = false;
        // Duplicate ids are checked before invalid ids, so a repeated id of zero or less is
        // reported as Duplicated.
        foreach (var p in playersList)
            if (p.data.id == player.data.id) exist = true;
        if (exist)
        {
            player.Disconnect(DisconnectionCause.Duplicated);
            return;
        }
        // Ids of zero or below are rejected.
        if (player.data.id <= 0)
        {
            player.Disconnect(DisconnectionCause.Invalid);
            return;
        }
        _teamsManager.AddPlayer(player);
    }

    /// <summary>
    /// Elimina un jugador de la lista de jugadores.
    /// </summary>
    /// <param name="player"></param>
    public void RemovePlayer(PlayerController player)
    {
        _teamsManager.RemovePlayer(player);
    }

    /// <summary>
    /// Elimina un equipo... De la lista de equipos.
    /// </summary>
    /// <param name="team"></param>
    public void RemoveTeam(Team team)
    {
        _teamsManager.RemoveTeam(team);
    }

    /// <summary>
    /// Agrega un nuevo equipo a la lista de equipos.
    /// </summary>
    public void AddTeam()
    {
        _teamsManager.AddTeam();
    }

    /// <summary>
    /// Elimina un equipo de la lista de equipos.
    /// </summary>
    /// <param name="team"></param>
    public void DeleteTeam(Team team)
    {
        _teamsManager.RemoveTeam(team);
    }
    /// <summary>
    /// Marca el equipo ganador de la partida.
    /// </summary>
    /// <param name="alias"></param>
    public void SetWinner(string alias)
    {
        // Gives null when no team has that alias; GameOver then plays the draw music.
        _winner = _teamsManager.teamsList.
            Find(x => x.alias == alias);
    }

    /// <summary>
    /// Modifica la barra de un equipo específico.
    /// </summary>
    /// <param name="alias"></param>
    /// <param name="progress"></param>
    public void SetProgress(string alias, float progress)
    {
        if (isServer)
            teamWidget.SetTeamProgress(alias, progress);
    }

    /// <summary>
    /// Reordena a los jugadores entre los equipos de forma aleatoria.
    /// </summary>
    public void RandomizeTeams()
    {
        // Players are sorted before they are distributed; the order of these two calls is kept as
        // it is.
        _teamsManager.SortPlayers();
        _teamsManager.DistributePlayers();
    }

    /// <summary>
    /// Retorna todos los jugadores a un lobby si la desconexión es permitida.
    /// </summary>
    /// <param name="cause"></param>
    public void InvokeReturn(DisconnectionCause cause)
    {
        if (isSimulation)
        {
            SceneManager.LoadScene(simulationMenu);
            return;
        }

        // PlayerNetwork is reparented under this object before the connection is dropped.
        PlayerNetwork.Instance.transform.parent = transform;
        switch (PlayerData.Instance.data.kind)
        {
            case UserKind.STUDENT:
                switch (cause)
                {
                    //Eventos en el cliente.
                    case DisconnectionCause.ClientLeft:
                        // Only a student who leaves by choice sends its own disconnect before
                        // dropping the connection.
                        localPlayer.Disconnect(cause);
                        MatchMaker.Instance.DropConnection();
                        break;

                    //Eventos en cliente y servidor.
                    case DisconnectionCause.ServerLeft:
                    case DisconnectionCause.Duplicated:
                    case DisconnectionCause.Invalid:
                        MatchMaker.Instance.DropConnection();
                        break;
                }
                break;

            case UserKind.TEACHER:
                //Eventos en el server
                if (cause == DisconnectionCause.ServerLeft)
                {
                    foreach (PlayerController player in playersList)
                        player.Disconnect(cause);
                    MatchMaker.Instance.DestroyMatch();
                }
                break;
        }
        // Back to the user's menu; the network object, now under this one, goes with this scene.
        SceneManager.LoadScene(PlayerData.Instance.data.kind == UserKind.TEACHER ? teachersMenu : studentsMenu);
    }

    #region AUDIOS & TIME SCALE
    private void ManageTime()
    {
        // Pause freezes Time.timeScale; every other state sets it back to 1.
        if (state == GameState.Pause)
        {
            Time.timeScale = 0;
            return;
        }
        Time.timeScale = 1;
    }

    private void ManageAudio()
    {
        switch (state)
        {
            case GameState.Intro:
                audioSource.Stop();
                // info must be set before Intro or Continue, or this line throws; only the server
                // plays the music.
                if (info.music != null && isServer)
                {
                    musicPlayer.Stop(0);
                    musicPlayer.PlayMusic(info.music);
                }
                break;

            case GameState.Continue:
                audioSource.Stop();
                if (info.music != null && isServer)
                {
                    musicPlayer.Stop(0);
                    musicPlayer.PlayMusic(info.music);
                }
                break;

            case GameState.Pause:
                // Pause stops the music for everyone, but only the server plays the pause audio.
                musicPlayer.Stop(0);
                if (isServer) audioSource.Play();
                break;

            case GameState.GameOver:
                // With no winner set, the draw clip plays.
                if (isServer) PlayOneShot(winner != null ? winMusic : drawMusic);
                break;
        }
    }

    private void PlayOneShot(AudioClip clip)
    {
        audioSource.Stop();
        audioSource.PlayOneShot(clip);
        // The looping clip on the AudioSource starts again once the one-shot clip has finished.
        audioSource.PlayDelayed(clip.length);
    }

    /// <summary>
    /// Incrementa la intensidad de la música.
    /// </summary>
    public void IncreaseMusicIntensity()
    {
        // Queues the next music segment instead of switching at once.
        musicPlayer.SetNextSegmentIndex(musicPlayer.currentSegmentIndex + 1);
    }
    #endregion

    /// <summary>
    /// Activa el canvas si era necesario.
    /// </summary>
    /// <returns></returns>
    private IEnumerator EnableCanvas()
    {
        // Waits one frame before the canvas is turned on.
        yield return null;
        canvas.SetActive(true);
    }

    /// <summary>
    /// Configuración del jugador.
    /// </summary>
    /// <returns></returns>
    private IEnumerator SetUpLocalPlayer()
    {
        if (_localPlayer != null)
        {
            // HUDSelector loads additively; the waits below space each request out by a frame,
            // starting two frames after the load call.
            SceneManager.LoadScene("HUDSelector", LoadSceneMode.Additive);
            yield return null;
            yield return null;
            _localPlayer.GetDataResponse();
            yield return null;
            _localPlayer.GetLessonRequest();
            yield return null;
            _localPlayer.GetStateRequest();
            yield return null;
            _localPlayer.SetAvatar(_localPlayer.data.avatarSkin);
        }
        yield return null;
    }
}
