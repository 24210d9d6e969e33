/*
 * Controls one team's ship in the race: it seats players, parks extra ones with hidden avatars at
 * an invisible spot, colours its sails and energy bar, and moves forward on request. A move plays
 * the full camera cinematic unless any ship's cinematic is running, in which case it only
 * notifies, sounds the horn and rows. Slides on one ship wait for each other through its sailing
 * flag. The first ship to touch the goal reports its win and clears the shared inGame flag, which
 * halts every ship until the next spawn.
 */
using Framework.Utils;
using Framework.Localization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Dorreria.Race
{
    public class Ship : OptimizedGameObject
    {
            [HideInInspector]
        public RaceManager manager;

        [SerializeField]
        private string goalTag = "Goal";

        private string _teamID;
        private Color _color;
        //List with all players in the ship
        private List<PlayerController> playersList;

        [SerializeField]
        [Header("Ship 3D Elements")]
        private Renderer[] sailRenderer;
        [SerializeField]
        private GameObject captainNPC;
        [SerializeField]
        private List<Transform> seats;

        [Header("UI")]
        [SerializeField]
        private EnergyBar bar;

        /// <summary>
        /// Static, so the flag is shared by every ship: while any ship's cinematic move runs, other
        /// moves take the shorter path without the camera cinematic.
        /// </summary>
        private static bool movingForward;
        /// <summary>
        /// Shared by every ship. The first ship to reach the goal clears it, which stops all moves
        /// and slides, and each spawn sets it again.
        /// </summary>
        private static bool inGame;
        // Set while one of this ship's moves slides, so a later move starts where it ends.
        private bool sailing;

        // Invisible Spot
        private Transform invisibleSpot;
        /// <summary>
        /// Created on first use as a child at the ship's origin, so it moves with the ship. Players
        /// parented here are the ones whose avatars are hidden.
        /// </summary>
        private Transform InvisibleSpot
        {
            get
            {
                if (invisibleSpot == null)
                {
                    invisibleSpot = new GameObject("Unvisible Spot").transform;
                    invisibleSpot.SetParent(transform, false);
                    invisibleSpot.localPosition = Vector3.zero;
                }

                return invisibleSpot;
            }
        }

        private List<PlayerController> invisibleAvatarList;

        /// <summary>
        /// Static, so the rotation of follow-up shots runs across the cinematics of all ships.
        /// </summary>
        private static int endtake = 0;

        private UniqueRandomSequence playerIndex;

        #region Accessors

        public string teamID
        {
            get
            {
                return _teamID;
            }
            set
            {
                _teamID = value;
            }
        }

        public Color color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                bar.color = _color;
                foreach (Renderer rend in sailRenderer)
                {
                    rend.material.SetColor("_Color", value);
                }
            }
        }
        //List with all the player in the ship
        public List<PlayerController> list
        {
            // Returns the live list, so changes made by callers change this ship's roster.
            get
            {
                return playersList;
            }
            set
            {
                playersList = value;
            }
        }
        #endregion
        void Awake()
        {

            playersList = new List<PlayerController>();
            invisibleAvatarList = new List<PlayerController>();

            CachedPoolManaged.onSpawn += OnSpawn;
            movingForward = false;

        }

        void OnTriggerEnter(Collider other)
        {
            // inGame is cleared before reporting, so only the first ship through a goal wins, and
            // a ship touching later reports nothing.
            if (other.CompareTag(goalTag) && manager != null && inGame == true)
            {
                inGame = false;
                manager.ShipWon(_teamID);
                MakePlayersCelebrate();
            }
        }

        private void OnSpawn()
        {
            SetTeamEnergy(0);
            inGame = true;
            // Moves cut short by a despawn leave no cinematic or slide running.
            movingForward = false;
            sailing = false;
        }

        // Add player to the Ship
        public void AddPlayer(PlayerController player)
        {
            AssignSeat(player);
        }

        // Remove player from the Ship
        public void RemovePlayer(PlayerController player)
        {
            // The player's transform is not moved, and only the roster and the avatar's visibility
            // change.
            list.Remove(player);
            RemoveFromInvisibleSpot(player);
        }

        //Move the ship forward
        public void MoveForward()
        {
            if (!inGame)
                return;

            // Read when the move is asked for. For example, ship B moving during ship A's
            // cinematic takes the shorter path and leaves the camera to A.
            if (movingForward)
            {
                StartCoroutine(MoveForwardNoCinematic(20, 1));

            }
            else
            {
                StartCoroutine(MoveForwardCinematicCoroutine(20, 1));
            }
        }

        private IEnumerator MoveForwardNoCinematic(float distance, float duration)
        {
            // Already set when this path is chosen, so this line leaves it unchanged.
            movingForward = true;

            foreach (PlayerController player in playersList)
            {
                player.ShowNotification(Localization.GetLocalizedString("TEAM_MOVING_TEXT", "STUDENT_GAME"));
            }
            MakeNPCCaptainPlay(false);

            // Matches the 3 s that the cinematic path spends before its slide: the 2 s shot plus 1
            // s after rowing starts.
            yield return new WaitForSeconds(3);

            // Waits for another move of this ship to finish its slide, then claims the flag so
            // that the next waiting move waits in turn.
            while (sailing)
                yield return null;
            sailing = true;

            CachedAudioSource.Play();

            
            MakePlayersRow();

            Vector3 startPotision = CachedTransform.position;
            // Moves along the ship's own forward axis, and TransformPoint also applies scale, so
            // with distance 20 and scale 2 the ship moves 40 world units.
            Vector3 endPosition = CachedTransform.TransformPoint(Vector3.forward * distance);

            // Once inGame is cleared the body stops yielding. t then keeps adding the same frame's
            // deltaTime until it passes duration, and the ship stays where it was.
            for (float t = 0; t <= duration; t += Time.deltaTime)
            {
                if (inGame)
                {
                    float normTime = t / duration;
                    // SmoothStep eases both ends: at a quarter of the time the ship has covered
                    // 0.15625 of the way, and at half the time exactly half.
                    CachedTransform.position = Vector3.Lerp(startPotision, endPosition, Mathf.SmoothStep(0f, 1f, normTime));

                    yield return null;
                }
            }

            // Snaps to the exact end, since the last frame inside the loop usually leaves t just
            // under duration.
            if (inGame)
            {
                CachedTransform.position = endPosition;
            }

            // movingForward stays with the cinematic that set it, which clears it when its shots end.
            sailing = false;
        }

        private IEnumerator MoveForwardCinematicCoroutine(float distance, float duration)
        {

            // Raised at once, so moves asked of other ships during this cinematic skip the camera
            // work until the flag drops at the end.
            movingForward = true;

            foreach (PlayerController player in playersList)
            {
                player.ShowNotification(Localization.GetLocalizedString("TEAM_MOVING_TEXT", "STUDENT_GAME"));
            }
            MakeNPCCaptainPlay(true);

            yield return null;

            // Collects every ship in the scene by tag for the group shots below. The move shot
            // needs a CameraTarget and is skipped without one.
            GameObject[] ships = GameObject.FindGameObjectsWithTag("Ship");
            CameraTarget teamRaceCamCameraTarget = FindObjectOfType<CameraTarget>();
            if (teamRaceCamCameraTarget)
                RaceManager.Instance.cineCam.SetShot("Ship Moves Forward", teamRaceCamCameraTarget.gameObject,1, 2);

            yield return new WaitForSeconds(2);



            // Rowing starts before the sailing wait, so the avatars may row while an earlier slide
            // of this ship ends.
            MakePlayersRow();

            yield return new WaitForSeconds(1);

            while (sailing)
                yield return null;
            sailing = true;

            CachedAudioSource.Play();

            Vector3 startPotision = CachedTransform.position;
            Vector3 endPosition = CachedTransform.TransformPoint(Vector3.forward * distance);

            
            for (float t = 0; t <= duration; t += Time.deltaTime)
            {
                if (inGame)
                {
                    float normTime = t / duration;
                    CachedTransform.position = Vector3.Lerp(startPotision, endPosition, Mathf.SmoothStep(0f, 1f, normTime));

                    yield return null;
                }
            }

            if (inGame)
            {
                CachedTransform.position = endPosition;
            }
            sailing = false;

            // A shared counter modulo 3, so for example endtake 4 gives shot 1: the long shot,
            // then the side shot.
            var Shot = (endtake) % 3;

            // 1, 2, 3, 4, 5, 6 , 7, 8, 9 
            switch (Shot)
            {

                // 1, 4, 7
                case 0:

                    Transform racingPlayer = GetRandomPlayer();
                    if (racingPlayer)
                    {
                        RaceManager.Instance.cineCam.SetShot("Viking Close Up", racingPlayer.gameObject, 0, 2);
                        RaceManager.Instance.cineCam.SetShot("Viking Close Up Zoom Back", racingPlayer.gameObject, 2, 3);
                    }
                    break;
                // 2, 5, 8
                case 1:
                    RaceManager.Instance.cineCam.SetShot("Ships Long Shot", ships, 0, 2);
                    RaceManager.Instance.cineCam.SetShot("Side", ships, 2, 3);
                    break;
                // 3,6,9
                case 2:
                    RaceManager.Instance.cineCam.SetShot("Front", ships, 0, 2);
                    RaceManager.Instance.cineCam.SetShot("Side", ships, 2, 3);
                    break;
            }
            endtake++;
            yield return new WaitForSeconds(2);
            // Dropped 2 s after the follow-up shots are set, so moves asked for during that time
            // still skip the cinematic.
            movingForward = false;
        }

        Transform GetRandomPlayer()
        {
            if (playersList.Count > 0)
            {
                playerIndex = new UniqueRandomSequence(list.Count, false);
                return list[playerIndex.NextValue].transform;
            }



            return null;
        }

        public void SetTeamEnergy(float value)
        {
            bar.energy = value;
            SetActiveEnergyBar(true);
        }

        public void SetActiveEnergyBar(bool active)
        {
            bar.SetActive(active);
        }

        /// <summary>
        /// Only the cinematic path sets the horn close-up. Both paths trigger the animation and
        /// play the horn sound after 1 s.
        /// </summary>
        void MakeNPCCaptainPlay(bool cameraCloseUp)
        {
            if(cameraCloseUp)
                RaceManager.Instance.cineCam.SetShot("Play Horn", captainNPC, 0, 0);

            captainNPC.GetComponent<Animator>().SetTrigger("Play Horn");
            captainNPC.GetComponent<AudioSource>().PlayDelayed(1);
        }

        void MakePlayersRow()
        {
            // Only active avatars under the ship are found, since inactive children are skipped by
            // default.
            DorreriaAvatar[] dorreriaAvatars = GetComponentsInChildren<DorreriaAvatar>();

            foreach (DorreriaAvatar vik in dorreriaAvatars)
            {
                vik.RowingForward();
            }
        }

        void MakePlayersCelebrate()
        {
            DorreriaAvatar[] dorreriaAvatars = GetComponentsInChildren<DorreriaAvatar>();

            foreach (DorreriaAvatar vik in dorreriaAvatars)
            {
                vik.RowingSuccess();
            }
        }

        public void AssignSeat(PlayerController playerController)
        {
            // A null player is ignored. With every seat taken, the player still joins the roster
            // but is parked with a hidden avatar.
            if (playerController == null)
                return;

            Transform seat = GetAvailableSeat();
            if (seat == null)
            {
                Debug.LogWarning("All seats occupied, you should add more.");
                seat = AddToInvisibleSpot(playerController);
            }
            playerController.transform.ParentReset(seat);
            playerController.GetAvatar().RowingIdle();
            playerController.cachedFSM.SetState("Race");

            list.Add(playerController);
        }

        /// <summary>
        /// Returns the first seat with no children, or null when all seats have some. With seats 0
        /// and 1 taken and seat 2 free, it returns index 2. Any child, player or not, marks a seat
        /// as taken.
        /// </summary>
        public Transform GetAvailableSeat()
        {
            int seatIndex = -1;
            for (int i = 0; i < seats.Count; i++)
            {
                if (seats[i].childCount <= 0 && seatIndex <= -1)
                {
                    seatIndex = i;
                }
            }

            if (seatIndex <= -1)
                return null;
            return seats[seatIndex];
        }

        /// <summary>
        /// Seats a parked player and ignores anyone else. With no free seat, a random seat's player
        /// is parked to make room, so that seat's child must be a player.
        /// </summary>
        public void SwitchPlayer(PlayerController playerController)
        {
            if (!invisibleAvatarList.Contains(playerController))
                return;

            Transform seat = GetAvailableSeat();
            if (seat == null)
            {
                seat = seats[UnityEngine.Random.Range(0, seats.Count)];
                PlayerController pController = seat.GetComponentInChildren<PlayerController>();
                pController.transform.ParentReset(AddToInvisibleSpot(pController));
            }
            RemoveFromInvisibleSpot(playerController);
            playerController.transform.ParentReset(seat);

        }

        Transform AddToInvisibleSpot(PlayerController playerController)
        {
            if (!invisibleAvatarList.Contains(playerController))
            {
                invisibleAvatarList.Add(playerController);
                playerController.GetAvatar().gameObject.SetActive(false);
            }

            return InvisibleSpot;
        }

        void RemoveFromInvisibleSpot(PlayerController playerController)
        {
            if (invisibleAvatarList.Contains(playerController))
            {
                invisibleAvatarList.Remove(playerController);
                playerController.GetAvatar().gameObject.SetActive(true);
            }
        }

        public void ClearInvisibleList()
        {
            // Iterates over a copy, since RemoveFromInvisibleSpot removes from the list and a List
            // changed during foreach throws.
            foreach(PlayerController player in invisibleAvatarList.ToArray()){
                RemoveFromInvisibleSpot(player);
            }
            invisibleAvatarList.Clear();
        }

    }
}
