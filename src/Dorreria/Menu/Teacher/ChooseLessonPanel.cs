/*
 * Lets the teacher pick a lesson through three cascading columns. The first column lists every
 * lesson. The second lists only lessons whose first-column parameter matches the chosen first
 * item, and the third lists those matching both earlier choices. Each Column spawns its items from
 * its own pool, sorted and reduced to one item per key value. Choosing a third item pushes that
 * lesson to whichever of GameStarter, GameManager and PadManager exist and saves it under
 * "LastLesson", which Awake reads back to preselect the earlier columns.
 */
namespace Dorreria.Menu.Teacher
{
    using Framework.Pooling;
    using Framework.UI.Notification;
    using Framework.UI;
    using Framework.Utils;
    using System.Collections.Generic;
    using System;
    using UnityEngine.UI;
    using UnityEngine;
    using System.Linq;
    using Framework.Localization;
    using Dorreria.Networking;

    public class ChooseLessonPanel : PanelBase
    {
        [SerializeField] Button continueButton;

        /*--------------- MODAL --------------*/ 
        [Header("Info Panel")]
        [SerializeField] PanelBase infoModal;
        [SerializeField] PanelBase infoGel;

        [SerializeField] PanelBase chooseLevelPanel;

        [SerializeField] Text lessonLabel;
        [SerializeField] Text objectiveLabel;
        [SerializeField] Text subjectLabel;

        /// <summary>
        /// TitleColumn struct
        /// </summary>
        [Serializable]
        struct Column
        {
            /// <summary>
            /// key is the parameter that identifies an item and filters the next column, sort
            /// orders the lessons, and labelType and subLabelType choose the two texts each item
            /// shows.
            /// </summary>
            public Lesson.Param labelType;
            public Lesson.Param subLabelType;
            public Lesson.Param sort;
            public Lesson.Param key;

            public Transform container;
            public PoolManaged prefab;
            /// <summary>
            /// Column is a struct, so methods taking a Column get a copy; pool and list are
            /// references, so changes made through them reach the field, but reassigning them
            /// inside a copy would not.
            /// </summary>
            [HideInInspector] public PrefabPool pool;

            [HideInInspector] public List<ThemePanelItem> list;

            public void Init()
            {
                pool = PoolManager.CreatePoolForPrefab(prefab);
                pool.Clear();
                list = new List<ThemePanelItem>();
            }
        }

        public string firstKeyValue { get; set; }
        public string secondKeyValue { get; set; }
        public string thirdKeyValue { get; set; }

        [Header("Columns")]
        [SerializeField] Column first;
        [SerializeField] Column second;
        [SerializeField] Column third;

        private void Awake()
        {
            base.Awake();

            first.Init();
            second.Init();
            third.Init();

            // With no saved lesson the default "" is looked up; when no lesson is found, the first
            // key the lesson collection enumerates is used. That lesson's parameter for each
            // column key becomes the remembered value, so OnEnable's cascade rebuilds down to it.
            Lesson lesson = LessonsManager.GetLesson(PlayerPrefs.GetString("LastLesson", ""));

            if (lesson == null)
                lesson = LessonsManager.GetLesson(LessonsManager.Instance.LessonCollection.collection.Keys.ToArray()[0]);
            // first index (hackerman)
            firstKeyValue = lesson.GetParameter(first.key);
            secondKeyValue = lesson.GetParameter(second.key);
            thirdKeyValue = lesson.GetParameter(third.key);
        }

        public virtual void OnEnable()
        {
            if (GameManager.Instance)
            {
                // Reset gameMode
                GameManager.Instance.levelSelected = 0;
            }

            // Initializes the tile of lessons
            LocateItems(first, LessonsManager.GetLessons());
            SetFirstColumn(firstKeyValue);

            // SetSecondColumn always ends with an empty third choice, so the button stays off
            // until a third item is pressed.
            continueButton.interactable = false;
        }

        private void OnDestroy()
        {
            first.pool.Clear();
            second.pool.Clear();
            third.pool.Clear();
        }

        void LocateItems(Column column, Lesson[] lessons)
        {
            column.pool.DespawnAll();
            column.list.Clear();
            // Lessons are sorted by the column's sort parameter and then reduced so each distinct
            // value of the key parameter gets one item; for example, three lessons sharing a key
            // value yield a single item.
            Lesson[] UnRepitedLessons = LessonsManager.UnRepaet(column.key, LessonsManager.SortBy(column.sort, lessons));
            for (int i = 0; i < UnRepitedLessons.Length; i++)
            {
                ThemePanelItem t = column.pool.Spawn().GetComponent<ThemePanelItem>();
                t.transform.SetParent(column.container, false);
                t.Init(UnRepitedLessons[i].GetParameter(column.key), UnRepitedLessons[i].GetParameter(column.labelType), UnRepitedLessons[i].GetParameter(column.subLabelType), this);
                column.list.Add(t);
            }
        }

        public void SetFirstColumn(string key)
        {
            firstKeyValue = key;
            SetItem(first, key);
            LocateItems(second, LessonsManager.GetLessons(new Lesson.Filter(first.key, firstKeyValue)));
            // An empty second column stops the cascade here. Otherwise the remembered second value
            // is reused; if no rebuilt item has that key, nothing is pressed, but the third column
            // is still filtered by it.
            if (second.list.Count > 0)
                SetSecondColumn(secondKeyValue);
        }

        public void SetSecondColumn(string key)
        {
            secondKeyValue = key;
            SetItem(second, key);
            LocateItems(third, LessonsManager.GetLessons(new Lesson.Filter(first.key, firstKeyValue), new Lesson.Filter(second.key, secondKeyValue)));
            // The rebuilt third column has no lesson chosen yet.
            SetThirdColumn();
        }

        public void SetThirdColumn(string key = "")
        {
            thirdKeyValue = key;
            SetItem(third, key);
            // An empty key means no lesson is chosen: every item is released, continue is
            // disabled, and no singleton or preference is touched.
            continueButton.interactable = key != string.Empty;

            if (key != string.Empty)
            {
                if (GameStarter.Instance)
                {
                    GameStarter.Instance.SetLesson(key);
                }

                if (GameManager.Instance)
                {
                    GameManager.Instance.lesson = LessonsManager.GetLesson(key);
                }

                if (PadManager.Instance)
                {
                    PadManager.Instance.TestLesson = LessonsManager.GetLesson(key);
                }

                // The stored value is the lesson's own key field, which Awake later passes back to
                // GetLesson.
                PlayerPrefs.SetString("LastLesson", (LessonsManager.GetLesson(key).key));
            }
        }

        void SetItem(Column column, string key)
        {
            // There are three outcomes. An empty key releases every item. A found key releases all
            // items and then presses that one, so only it stays pressed. An unknown key leaves the
            // pressed state unchanged.
            if (key == string.Empty)
            {
                column.list.ForEach((x) => x.Release());
            }
            else
            {
                ThemePanelItem t = column.list.Find(x => x.key == key);
                if (t != null)
                {
                    column.list.ForEach((x) => x.Release());
                    t.Press();
                }
            }
        }

        /// <summary>
        /// StartGame from selected game
        /// </summary>
        public void StartGame()
        {
            continueButton.interactable = false;
            MatchMaker.Instance.StartGame();
        }

        public void ShowInfo(string key){
            var lesson = LessonsManager.GetLesson(key);
            if(lesson != null){
                lessonLabel.text = lesson.lesson;
                // For a subject "Science" and grade 3 the text reads "Science, 3º " followed by
                // the localized GRADE_LABEL text.
                subjectLabel.text = lesson.subject + ", " + lesson.grade + "º " + Localization.GetLocalizedString("GRADE_LABEL", "TEACHER_MENU");
                objectiveLabel.text = lesson.objective;

                infoGel.Show();
                infoModal.Show();
            }
        }

        public void HideInfo(){
            infoGel.Hide();
            infoModal.Hide();
        }
    }
}
