/*
 * Represents one networked player in a quiz race: it carries the player's profile, answer tallies,
 * team and color, and moves messages between a client and the server. Game state changes arrive
 * through StateChanged on the server side, which resets tallies, switches environment and the
 * player's state machine, and broadcasts the state to clients with RpcChangeState. The local
 * client sends answers, avatar skins, profile data and requests to the server through Command
 * methods, and the server replies with ClientRpc calls. Each ClientRpc reaches every copy of this
 * player, but only the owning client acts on it. A simulated mode lets a server-side player run
 * without a client by taking the server branches.
 */
using System;
using Framework.Avatar;
using Framework.Utils;
using Dorreria.Games.Base;
using UnityEngine;
using UnityEngine.Networking;
using DorreriaEasing;
using Random = UnityEngine.Random;
using Dorreria;
using Dorreria.Race;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using UnityEngine.UI;

namespace Dorreria {

  /// <summary>
  /// Awake instantiates a separate avatar prefab and parents it under this object, scaled by 10,
  /// and registers the Idle, HangOut and Race states on the inherited state machine.
  /// </summary>
  [RequireComponent(typeof(BrinodorAvatar))]
  public class PlayerController : NetworkGameEvents {

    [SerializeField] GameObject avatarPrefab;
    public GameObject spanwFXPrefab;

    bool _isServerSimulated;

    public bool isServerSimulated => _isServerSimulated;

    UserInfo _data;
    /// <summary>
    /// The local client reads its own profile from the PlayerData singleton. Every other copy,
    /// including the server's copy of a remote player, reads _data, which CmdDataResponse or the
    /// simulation setup fills.
    /// </summary>
    public UserInfo data {
      get {
        if (isLocalPlayer && MonoSingleton<PlayerData>.Instance) {
          return MonoSingleton<PlayerData>.Instance.data;
        } else {
          return _data;
        }
      }
    }
    /// <summary>
    /// SyncVar values are written on the server and copied to clients, so the answer counters are
    /// only changed inside server or simulation branches.
    /// </summary>
    [SyncVar] int _rightAnswers;
    public int rightAnswers {
      get {
        return _rightAnswers;
      }
      set {
        _rightAnswers = value;
      }
    }
    [SyncVar] public string team;
    [SyncVar] public Color color;
    [SyncVar] int _wrongAnswers;
    public int wrongAnswers {
      get {
        return _wrongAnswers;
      }
      set {
        _wrongAnswers = value;
      }
    }

    ExerciseBattery battery;

    DorreriaAvatar avatar;
    string hash;
    bool avatarDataSet;

    void Awake() {
      GameObject avatarObject = Instantiate(avatarPrefab);
      avatar = avatarObject.GetComponentInChildren<DorreriaAvatar>();
      avatar.CachedTransform.SetParent(transform, false);
      avatar.transform.localScale = Vector3.one * 10f;
      cachedFSM.AddState("Idle", new PlayerStateIdle(this));
      cachedFSM.AddState("HangOut", new PlayerStateHangout(this));
      cachedFSM.AddState("Race", new PlayerStateRace(this));
    }

    protected void Start() {
      if (!GameManager.Instance) {
        return;
      }
      // A simulated player gets a random teacher profile and its skin without any client
      // connection.
      _isServerSimulated = GameManager.Instance.isSimulation;
      if (isServerSimulated) {
        _data = MonoSingleton<PlayerData>.Instance.RandomUserInfo(UserKind.TEACHER);
        // AddPlayer turns away an id of zero or one another player holds.
        do {
          // Random.Range with ints excludes the upper bound, so ids fall between 1 and 999.
          _data.id = Random.Range(1, 1000);
        } while (GameManager.Instance.playersList.Exists(p => p.data.id == _data.id));
        avatar.skin.SetSerializedFeatures(_data.avatarSkin);
        avatar.UpdateSkin();
        GameManager.Instance.AddPlayer(this);
        // Scaling to zero keeps the simulated player registered but invisible.
        CachedTransform.localScale = Vector3.zero;
      }
      if (isLocalPlayer) {
        GameManager.Instance.localPlayer = this;
      }
    }

    protected virtual void OnDisable() {
      // Only the authority that registered the player removes it, and only while a GameManager
      // still exists.
      if (isServer || isServerSimulated) {
        if (GameManager.Instance) {
          GameManager.Instance.RemovePlayer(this);
        }
      }
    }

    protected override void OnDestroy() {
      base.OnDestroy();
      cachedFSM.SetState(null);
    }

    protected override void StateChanged(GameState state) {
      if (isServer || isServerSimulated) {
        if (state == GameState.Start) {
          // A new round starts both tallies from zero.
          _rightAnswers = 0;
          _wrongAnswers = 0;
        }
      }
      if (isServer || isServerSimulated) {
        if (state == GameState.GameOver) {
          // GameOver goes out to clients as Loading, and the coroutine sends the real outcome five
          // seconds later.
          state = GameState.Loading;
          StartCoroutine(GameOverCoroutine());
          // The current time string becomes a round token: each player hashes it and sends the
          // digest to its client, which then passes it to PadManager.GameFinished.
          string msg = System.DateTime.Now.ToString();
          foreach (PlayerController p in GameManager.Instance.playersList)
            p.SendDataToClients(msg);
        } else if (state == GameState.Intro) {
          MonoSingleton<EnvironmentManager>.Instance.SetRandomEnvironment();
          MonoSingleton<EnvironmentManager>.Instance.SetWindEnabled(true);
          cachedFSM.SetState("Race");
        } else if (state == GameState.Lobby) {
          MonoSingleton<EnvironmentManager>.Instance.SetEnvironment(0);
          MonoSingleton<EnvironmentManager>.Instance.SetWindEnabled(false);
          cachedFSM.SetState("HangOut");
        }

        // Simulated players have no clients, so only a real server broadcasts.
        if (isServer) {
          RpcChangeState((byte)state);
        }
      }
    }

    /// <summary>
    /// Picks Win when the winning team's player list holds this player, Lose when another team won,
    /// and Tie when there is no winner.
    /// </summary>
    IEnumerator GameOverCoroutine() {
      yield return new WaitForSeconds(5);
      GameState rewardState;
      if (GameManager.Instance.winner != null) {
        if (GameManager.Instance.winner.playersList.Contains(this)) {
          rewardState = GameState.Win;
        } else {
          rewardState = GameState.Lose;
        }
      } else {
        rewardState = GameState.Tie;
      }

      if (isServer)
        RpcChangeState((byte)rewardState);
    }

    public DorreriaAvatar GetAvatar() {
      return avatar;
    }

    public virtual void SendAnswer(Answer answer) {
      // The player id is sent as a string together with the team so the compressed answer can be
      // matched on the other side.
      SendAnswerCompressed(new AnswerSlighter(answer, data.id.ToString(), team));
    }

    public void SendAnswerCompressed(AnswerSlighter answer) {
      // Tallies change only on the server or in simulation, because they are SyncVars. A client's
      // answer is counted when CmdSendExerciseAnswered runs this method again on the server.
      if (isServer || isServerSimulated) {
        if (answer.result == Result.CORRECT) {
          _rightAnswers = _rightAnswers + 1;
        } else if (answer.result == Result.INCORRECT) {
          _wrongAnswers = _wrongAnswers + 1;
        }
      }
      if (GameManager.Instance) {
        // The GameManager is told about the answer on every peer that calls this, not only on the
        // server.
        GameManager.Instance.ExerciseAnswered(answer, this);
      }
      // On a host the server's copy has already taken the answer above.
      if (isLocalPlayer && !isServer) {
        CmdSendExerciseAnswered(answer);
      }
    }

    public void GetStateRequest() {
      if (!isLocalPlayer) {
        return;
      }
      CmdGetStateRequest();
    }

    public Exercise GetExercise() {
      // The battery is made lazily from the selected level unless RpcSetLesson has already set it
      // with the server's level.
      if (battery == null && GameManager.Instance) {
        battery = GameManager.Instance.GetBattery(GameManager.Instance.levelSelected);
      }
      return battery.GetExercise();
    }

    // --------------------- RPC -------------------- //
    public void SetLesson() {
      if (!isServer) {
        return;
      }
      string key = GameStarter.Instance.lesson.key;
      Debug.Log("Sets Lesson: " + key);
      // Clients receive both the lesson key and the server's level, so their exercise battery
      // matches the server's.
      RpcSetLesson(key, GameManager.Instance.levelSelected);
    }

    public void ShowNotification(string text) {
      if (!isServer) {
        return;
      }
      RpcShowNotification(text);
    }

    public void GetLessonRequest() {
      if (!isLocalPlayer) {
        return;
      }
      CmdGetLessonRequest();
    }

    public void GetDataResponse() {
      if (!isLocalPlayer) {
        return;
      }
      if (MonoSingleton<PlayerData>.Instance && NetworkManager.singleton) {
        // Pushes the local profile to the server, where CmdDataResponse registers the player.
        CmdDataResponse(new UserInfoSlighter(MonoSingleton<PlayerData>.Instance.data));
      }
    }

    public void RewardMVP() {
      if (!isServer) {
        return;
      }
      RpcRewardMVP();
    }

    public void SetAvatar(string serializedSkin) {
      if (!isLocalPlayer) {
        return;
      }

      // The skin is shown locally at once, then sent to the server so its copy matches.
      avatar.SetSerializedSkin(serializedSkin);
      CmdSetAvatar(serializedSkin);
    }

    public void Disconnect(DisconnectionCause cause) {
      if (isServer) {
        // The server tells the client how many seconds to wait before returning: 5 for a
        // duplicate, 10 when the server leaves, 3 for an invalid player. Other causes send
        // nothing.
        switch (cause) {
        case DisconnectionCause.Duplicated:
          RpcDisconnect(cause, 5);
          break;
        case DisconnectionCause.ServerLeft:
          RpcDisconnect(cause, 10);
          break;
        case DisconnectionCause.Invalid:
          RpcDisconnect(cause, 3);
          break;
        }
        // Returning here means a server never sends CmdDisconnect, even for its own player.
        return;
      }
      if (isLocalPlayer && cause == DisconnectionCause.ClientLeft) {
        CmdDisconnect();
      }
    }

    public void SendDataToClients(string data) {
      if (!isServer)
        return;
      var md5 = MD5.Create();
      md5.Initialize();
      // The 16-byte MD5 digest of the UTF-8 text is read back from Hash after ComputeHash.
      md5.ComputeHash(Encoding.UTF8.GetBytes(data));
      var hash = md5.Hash;
      RpcSendDataToClients(hash);
    }

    // RPCS ------------------

    [ClientRpc]
    void RpcChangeState(byte stateByte) {
      // The byte is cast back to the enum, so the server and clients must share the same GameState
      // numbering.
      GameState state = (GameState)stateByte;
      if (!isLocalPlayer) {
        return;
      }
      if (PadManager.Instance) {
        // Any end state rewards the team and reports the finish with the hash stored by
        // RpcSendDataToClients.
        if (state == GameState.Lose || state == GameState.Tie || state == GameState.Win || state == GameState.GameOver || state == GameState.Loading) {
          PadManager.Instance.RewardTeam(state);
          PadManager.Instance.GameFinished(hash);
        }
        if (state == GameState.Start) {
          PadManager.Instance.GameStarted();
        }
      }
      if (GameManager.Instance) {
        // A GameOver that reaches a client still in Start sends it to the Lobby, and a Continue
        // during Start keeps it in Start.
        if (state == GameState.GameOver && GameManager.Instance.state == GameState.Start) {
          state = GameState.Lobby;
        }
        if (state == GameState.Continue && GameManager.Instance.state == GameState.Start) {
          state = GameState.Start;
        }

        GameManager.Instance.ChangeState(state);
      }
    }

    [ClientRpc]
    void RpcDataRequest() {
      if (!isLocalPlayer) {
        return;
      }

      // The server can ask for the profile this way, and the reply takes the same path as
      // GetDataResponse.
      if (MonoSingleton<PlayerData>.Instance && NetworkManager.singleton) {
        CmdDataResponse(new UserInfoSlighter(MonoSingleton<PlayerData>.Instance.data));
      }
    }

    [ClientRpc]
    void RpcSetLesson(string key, int difficultyLevel) {
      // The log line runs on every copy, before the local-player check.
      Debug.Log("RpcSetLesson: " + key);
      if (!isLocalPlayer) {
        return;
      }

      if (GameManager.Instance && GameStarter.Instance) {
        Lesson lesson = LessonsManager.GetLesson(key);
        Debug.Log("Found: " + lesson + ", key: " + (lesson != null ? lesson.key : "--"));
        GameManager.Instance.lesson = lesson;
        // The battery is rebuilt from the level the server sent, which replaces any battery
        // GetExercise built before.
        battery = GameManager.Instance.GetBattery(difficultyLevel);
      }
    }

    [ClientRpc]
    void RpcShowNotification(string text) {
      if (!isLocalPlayer) {
        return;
      }

      if (PadManager.Instance) {
        PadManager.Instance.ShowNotification(text, 3f);
      }
    }

    [ClientRpc]
    void RpcRewardMVP() {
      if (!isLocalPlayer) {
        return;
      }
      if (PadManager.Instance) {
        PadManager.Instance.RewardMVP();
      }
    }

    [ClientRpc]
    void RpcDisconnect(DisconnectionCause cause, int time) {
      if (!isLocalPlayer) {
        return;
      }
      if (PadManager.Instance) {
        PadManager.Instance.InvokeReturn(cause, time);
      }
    }

    [ClientRpc]
    void RpcSendDataToClients(byte[] hash) {
      if (!isLocalPlayer)
        return;

      // BitConverter.ToString gives hyphen-separated uppercase hex pairs, such as "0A-1B-...", for
      // the 16 digest bytes.
      this.hash = BitConverter.ToString(hash);
      Debug.Log(hash);
    }

    // CMDS ----------------------

    [Command]
    void CmdDataResponse(UserInfoSlighter userInfo) {
      if (!isServer) {
        return;
      }
      if (GameManager.Instance) {
        // The server builds a fresh UserInfo from the compressed fields, so any earlier server
        // copy of the profile is replaced.
        _data = new UserInfo();
        _data.user_name = userInfo.user_name;
        _data.name = userInfo.name;
        _data.lastname = userInfo.lastname;
        _data.avatarSkin = userInfo.avatarSkin;
        _data.coins = userInfo.coins;
        _data.id = userInfo.id;
        avatar.SetSerializedSkin(_data.avatarSkin);
        // Registration happens only after the profile and skin are in place.
        GameManager.Instance.AddPlayer(this);
      }
    }

    [Command]
    void CmdSendExerciseAnswered(AnswerSlighter answer) {
      if (!isServer) {
        return;
      }
      // On the server this call takes the tally branch. Its isLocalPlayer check is false for a
      // remote player, so the answer is not sent again.
      SendAnswerCompressed(answer);
    }

    [Command]
    void CmdGetStateRequest() {
      if (!isServer) {
        return;
      }
      if (GameManager.Instance) {
        // Replies with the server's current state, which lets a client that joins late catch up
        // through the usual RpcChangeState path.
        RpcChangeState((byte)GameManager.Instance.state);
      }
    }

    [Command]
    void CmdGetLessonRequest() {
      if (!isServer) {
        return;
      }

      if (GameStarter.Instance) {
        RpcSetLesson(GameStarter.Instance.lesson.key, GameManager.Instance.levelSelected);
      }
    }

    [Command]
    void CmdSetAvatar(string serializedSkin) {
      if (!isServer)
        return;
      Debug.Log("CMDSetAvatar " + serializedSkin);
      // On the server data resolves to _data for remote players, so the stored profile takes on
      // the new skin.
      data.avatarSkin = serializedSkin;
      avatar.SetSerializedSkin(serializedSkin);

      switch (RaceManager.Instance.GetGameState()) {
      case GameState.Lobby: {
          // In the Lobby only the first skin puts the player into HangOut, while during a race
          // every skin update puts it back into Race.
          if (!avatarDataSet) {
            cachedFSM.SetState("HangOut");
          }
        }
        break;
      case GameState.Start:
        cachedFSM.SetState("Race");
        break;
      }
      avatarDataSet = true;
    }

    [Command]
    void CmdDisconnect() {
      if (!isServer) {
        return;
      }
      // The server drops the player from the GameManager when its own client asks to leave.
      if (GameManager.Instance) {
        GameManager.Instance.RemovePlayer(this);
      }
    }
  }
}
