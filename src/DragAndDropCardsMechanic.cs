/*
 * Runs an ordering exercise. SetUp turns each answer entry into a card: a sprite, the colour of
 * the pool that holds it, and an optional sentence. It records the listed order as the key,
 * shuffles the cards and shows two to four of them. After each drop, SetAnswer reads seat 0 of
 * every used container through CurrentAnswer and enables the select button once all are filled.
 * SelectAnswer compares container i with the i-th listed answer, and on a wrong answer
 * ShowFeedback later moves each card to its right container.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DragAndDropCardsMechanic : DragAndDropMechanic
{
    [Header("Game Assets")]
    [SerializeField]
    private List<CardsPool> poolsList;

    /// <summary>
    /// This is the number of card, container and spawner slots the code indexes. SetUp skips
    /// exercises with more items than this, and SetUpCards hides any slot past the item count.
    /// </summary>
    private readonly float cardsLimit = 4f;

    //Lista de exercicios
    private List<ItemSettings> itemSettingsList;

    //Lista de respostas
    private List<Sprite> rightAnswers;

    //Gabarito de resposta
    private Sprite[] CurrentAnswer 
    { 
        // Reads one sprite per expected answer, from seat 0 of the container with the same index,
        // or null where that container is empty. Only the first rightAnswers.Count containers are
        // read.
        get 
        {
            Sprite[] sprites = new Sprite[rightAnswers.Count];
            for (int i = 0; i < rightAnswers.Count; i++)
            {
                if (containers[i].GetDraggable(0) != null)
                {
                    sprites[i] = containers[i].GetDraggable(0).Sprite;
                }
                else
                {
                    sprites[i] = null;
                }
            }

            return sprites;
        } 
    }

    private void Awake()
    {
        rightAnswers = new List<Sprite>();
        itemSettingsList = new List<ItemSettings>();
    }

    public override void SetUp (Exercise exercise)
    {
        this.exercise = exercise;
        if (exercise == null)
        {
            Debug.LogWarning("An null exercise has arrived.");
            GetNextExercise();
            return;
        }

        itemSettingsList.Clear();
        rightAnswers.Clear();

        // Each entry is "spriteName" or "spriteName,sentence", and text after a second comma is
        // ignored. For example, "cat,Gato" gives the cat sprite with sentence "Gato", and "dog"
        // gives the dog sprite with an empty sentence.
        for (int i = 0; i < exercise.answer.Count; i++)
        {
            string[] divAnswer = exercise.answer[i].Split(',');

            string spriteName = string.Empty;
            string sentence = string.Empty;

            spriteName = divAnswer[0];

            if (divAnswer.Length > 1)
            {
                sentence = divAnswer[1];
            }

            Sprite itemSprite = null;
            Color itemColor = Color.white;

            //procura o sprite no pool
            for (int j = 0; j < poolsList.Count; j++)
            {
                // Pools are searched in list order. Setting j past the end stops the search at the
                // first pool holding the name, so that pool's colour is the one used.
                Sprite sprite = poolsList[j].spritesList.Find(s => s.name == spriteName);
                if (sprite != null)
                {
                    itemSprite = sprite;
                    itemColor = poolsList[j].color;
                    j = poolsList.Count;
                }
            }

            // Entries whose sprite is in no pool are dropped, so the item count can be lower than
            // the number of answer entries.
            if (itemSprite != null)
            {
                itemSettingsList.Add(new ItemSettings(itemSprite, sentence, itemColor));
            }
        }

        // With fewer than two items found, this exercise is skipped by requesting the next one.
        if(itemSettingsList.Count <= 1)
        {
            Debug.LogWarning("Any sprite found for EX#" + exercise.id);
            GetNextExercise();
            return;
        }

        if(itemSettingsList.Count > cardsLimit)
        {
            Debug.LogWarning("Add more draggables for EX#" + exercise.id);
            GetNextExercise();
            return;
        }

        // The key is taken before Shuffle, so rightAnswers keeps the exercise's order while the
        // cards appear in random order.
        for (int i = 0; i < itemSettingsList.Count; i++)
        {
            rightAnswers.Add(itemSettingsList[i].sprite);
        }

        Shuffle(itemSettingsList);

        sentenceLabel.text = StringValidation.ParseSentence(exercise.question);

        SetUpCards();

        selectButton.interactable = false;
    }

    private void SetUpCards()
    {
        //Seta a qtd certa de cartas e suas configurações (sprite, cor do fundo, senetença)
        for (int i = 0; i < cardsLimit; i++)
        {
            // With three items, slots 0 to 2 are shown and filled, and slot 3 is hidden along with
            // its container and spawner.
            bool active = i < itemSettingsList.Count;

            draggables[i].gameObject.SetActive(active);
            containers[i].gameObject.SetActive(active);
            spawners[i].gameObject.SetActive(active);

            if (active)
            {
                draggables[i].Sprite = itemSettingsList[i].sprite;
                draggables[i].BackgroundColor = itemSettingsList[i].color;
                draggables[i].Sentence = itemSettingsList[i].sentence;
                draggables[i].Reset();
            }
        }
    }

    public override void SetAnswer()
    {
        Sprite[] sprites = CurrentAnswer;

        bool hasNull = false;

        //Verifica se as cartar estão nos seus lugares
        for (int i = 0; i < sprites.Length; i++)
        {
            hasNull |= sprites[i] == null;
        }

        //Caso as cartas nao estejam em seus lugares e seleção desativada
        selectButton.interactable = !hasNull;
    }

    public void SelectAnswer ()
    {
        float delay = 0;

        selectButton.interactable = false;

        Sprite[] sprites = CurrentAnswer;

        //confere resposta
        bool result = true;

        string spriteAnswer = "";

        for (int i = 0; i < sprites.Length; i++)
        {
            // The match is by sprite reference and position: container i must hold the sprite of
            // the i-th listed answer. For example, key [cat, dog] against containers [dog, cat]
            // gives false.
            result &= sprites[i] == rightAnswers[i];

            if (sprites[i] != null)
            {
                // Names of placed sprites are joined with a trailing comma, for example
                // "dog,cat,".
                spriteAnswer += sprites[i].name + ",";
            }
        }

        if (result)
        {
            delay = ShowPositiveFeedback();
        }
        else
        {
            // The correction coroutine runs alongside the negative feedback. The returned delay
            // then times both HideFeedback and the request for the next exercise.
            StartCoroutine(ShowFeedback());
            delay = ShowNegativeFeedback(string.Empty);
        }

        SendAnswer(exercise, spriteAnswer, result);

        HideFeedback(delay);

        GetNextExercise(delay);
    }
    private IEnumerator ShowFeedback ()
    {
        yield return new WaitForSeconds(3.5f);

        List<DragAndDropDraggable> draggablesMovedList = new List<DragAndDropDraggable>();

        for (int i = 0; i < rightAnswers.Count; i++)
        {
            // Cards already moved are excluded, so two answers with the same sprite end up in
            // different containers.
            DragAndDropDraggable draggable = draggables.Find(d => d.Sprite == rightAnswers[i] && !draggablesMovedList.Contains(d));
            draggablesMovedList.Add(draggable);
            draggable.MoveTo(containers[i]);
        }

        draggablesMovedList.Clear();
    }

    private struct ItemSettings
    {
        public Sprite sprite;
        public string sentence;
        public Color color;

        public ItemSettings(Sprite sprite, string sentence, Color color)
        {
            this.sprite = sprite;
            this.sentence = sentence;
            this.color = color;
        }
    }

    [System.Serializable]
    private struct CardsPool
    {
        public string name;
        public Color color;
        public List<Sprite> spritesList;
    }
}
