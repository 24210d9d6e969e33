/*
 * Runs a two-group sorting exercise with image headers. SetUp builds exactly four cards from the
 * answer entries and finds the left and right header images by the names in aux1 and aux2. It
 * keeps the listed order as the key and shuffles the cards. Cards start in the single spawner, and
 * each drop calls SetAnswer, which redoes the layout through SortUI and enables select once any
 * card has left the spawner. SelectAnswer accepts only when each container holds two cards
 * matching its half of the key in any order; otherwise ShowFeedback later places the cards
 * correctly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DragAndDropClassifyImageMechanic : DragAndDropMechanic
{
    [Header("UI Classify Elements")]
    //first row
    [SerializeField]
    private LayoutElement itemContainerElement;

    [SerializeField]
    private LayoutElement targetContainerElement;

    //second row
    [SerializeField]
    private GameObject itemConteinerSecondRow;

    [SerializeField]
    private List<GameObject> targetConteinerSecondRow;

    //left and right image
    [SerializeField]
    private Image leftImage;

    [SerializeField]
    private Image rightImage;

    [Header("Game Assets")]
    [SerializeField]
    private List<CardsPool> poolsList;

    /// <summary>
    /// This is also the exact item count: SetUp requires four items, and SetUpCards fills one card
    /// per draggable.
    /// </summary>
    private readonly float cardsLimit = 4f;

    //Lista de exercicios
    private List<ItemSettings> itemSettingsList;

    //Lista de respostas
    private List<string> answersList;

    private void Awake()
    {
        // A mismatch is only logged and setup continues. The rest of the class reads a single
        // spawner as spawners[0].
        if(targetConteinerSecondRow.Count != containers.Count || spawners.Count != 1)
        {
            Debug.Log("Diferent sizes on array.");
        }

        itemSettingsList = new List<ItemSettings>();
        answersList = new List<string>();
    }

    public override void SetUp(Exercise exercise)
    {
        this.exercise = exercise;
        if (exercise == null)
        {
            Debug.LogWarning("An null exercise has arrived.");
            GetNextExercise();
            return;
        }

        itemSettingsList.Clear();
        answersList.Clear();

        Sprite leftSprite = null;
        Sprite rightSprite = null;

        for (int i = 0; i < exercise.answer.Count; i++)
        {
            // Each entry is "spriteName" or "spriteName,text". Without text, the sprite is the
            // card image and its name is the answer. With text, the sprite becomes the card
            // background and the text becomes both its sentence and its answer; for example,
            // "car,Carro" answers "Carro" and "pear" answers "pear".
            string[] divAnswer = exercise.answer[i].Split(',');

            string spriteName = string.Empty;
            string background = string.Empty;
            string answer = string.Empty;

            spriteName = divAnswer[0];

            if (divAnswer.Length > 1)
            {
                background = divAnswer[1];
            }

            Sprite itemSprite = null;
            Color itemColor = Color.white;

            Sprite backgroundSprite = null;

            //procura o sprite no pool
            for (int j = 0; j < poolsList.Count; j++)
            {
                Sprite sprite = poolsList[j].spritesList.Find(s => s != null ? s.name == spriteName : false);

                // The header sprites are looked up by the names in aux1 and aux2. Each one keeps
                // the first pool match found, in any iteration; the search goes on through the later
                // pools until both are found.
                if (leftSprite == null)
                    leftSprite = poolsList[j].spritesList.Find(s => s != null ? s.name == exercise.aux1 : false);

                if (rightSprite == null)
                    rightSprite = poolsList[j].spritesList.Find(s => s != null ? s.name == exercise.aux2 : false);

                // Only the first pool match for the item is kept. Later pools are still scanned
                // while either header sprite is missing.
                if (sprite != null && itemSprite == null && backgroundSprite == null)
                {
                    if (background != string.Empty)
                    {
                        backgroundSprite = sprite;
                        answer = background;
                    }
                    else
                    {
                        itemSprite = sprite;
                        answer = itemSprite.name;
                    }

                    // This pool colour is applied in SetUpCards only to cards that have a
                    // background sprite.
                    itemColor = poolsList[j].color;

                    if (leftSprite != null && rightSprite != null)
                        j = poolsList.Count;
                }
            }

            if (itemSprite != null || backgroundSprite != null)
            {
                itemSettingsList.Add(new ItemSettings(itemSprite, background, itemColor, backgroundSprite, answer));
            }
        }

        // Taken together, the three count checks let through only exactly four found items. Any
        // other count skips to the next exercise.
        if (itemSettingsList.Count <= 1)
        {
            Debug.LogWarning("Any sprite found for EX#" + exercise.id);
            GetNextExercise();
            return;
        }

        if (itemSettingsList.Count > cardsLimit)
        {
            Debug.LogWarning("Add more draggables for EX#" + exercise.id);
            GetNextExercise();
            return;
        }

        if (itemSettingsList.Count < cardsLimit)
        {
            Debug.LogWarning("Not enough draggables for EX#" + exercise.id);
            GetNextExercise();
            return;
        }

        // A missing header sprite requests the next exercise and ends this setup, as the checks
        // above do.
        if (leftSprite == null || rightSprite == null)
        {
            Debug.LogWarning("No sprite found for containers EX#" + exercise.id);
            GetNextExercise();
            return;
        }
        else
        {
            leftImage.sprite = leftSprite;
            rightImage.sprite = rightSprite;
        }

        // The key is taken before Shuffle: answersList[0] and [1] belong to containers[0], and [2]
        // and [3] to containers[1]. For example, ["apple","pear","Carro","bus"] puts apple and
        // pear on the left.
        for (int i = 0; i < itemSettingsList.Count; i++)
        {
            answersList.Add(itemSettingsList[i].answer);
        }

        Shuffle(itemSettingsList);

        sentenceLabel.text = StringValidation.ParseSentence(exercise.question);

        SetUpCards();

        selectButton.interactable = false;
    }

    public override void SetAnswer()
    {
        // This counts the cards still waiting in the spawner, which is 4 before any move.
        int unselectedItemsCount = spawners[0].Count;

        SortUI(unselectedItemsCount);

        //Caso um draggable tenha sido utilizado ativa o botão
        selectButton.interactable = unselectedItemsCount < cardsLimit;
    }

    private void SortUI (int unselectedItemsCount)
    {
        // With three or four cards unplaced, the item area gets its second row and the same height
        // as the targets. With two or fewer, it shrinks to 1 against 3 and the target second rows
        // appear.
        if (unselectedItemsCount > 2)
        {
            itemContainerElement.flexibleHeight = 2;
            targetContainerElement.flexibleHeight = 2;

            itemConteinerSecondRow.SetActive(true);
            targetConteinerSecondRow.ForEach(t => t.SetActive(false));
        }
        else
        {
            itemContainerElement.flexibleHeight = 1;
            targetContainerElement.flexibleHeight = 3;

            itemConteinerSecondRow.SetActive(false);
            targetConteinerSecondRow.ForEach(t => t.SetActive(true));
        }

        //Reseta posição de todos os draggables
        draggables.ForEach(d => d.ResetSmooth());
    }

    private void SetUpCards ()
    {
        //Seta a qtd certa de cartas e suas configurações (sprite, cor do fundo, senetença)
        for (int i = 0; i < draggables.Count; i++)
        {
            // Reads one settings entry per draggable, so the four items fill four draggables.
            draggables[i].Sprite = itemSettingsList[i].sprite;
            draggables[i].Sentence = itemSettingsList[i].sentence;
            draggables[i].Background = itemSettingsList[i].background;

            if(draggables[i].Background != null)
            {
                draggables[i].BackgroundColor = itemSettingsList[i].color;
            }

            // Runs for each card so the layout matches the spawner's current count before Reset
            // places the card.
            SortUI(spawners[0].Count);

            draggables[i].Reset();
        }
    }

    public void SelectAnswer()
    {
        float delay = 0;

        selectButton.interactable = false;

        //confere resposta

        bool result = true;

        string text = "";

        // Checked first, so the seat reads below only happen when both containers hold exactly two
        // cards.
        result &= spawners[0].Count == 0 && containers[0].Count == 2 && containers[1].Count == 2;

        if (result)
        {
            List<string> choicesList = new List<string>();

            // A card is identified by its image name, or by its sentence when it has no image,
            // which matches how SetUp built the answers.
            choicesList.Add(containers[0].GetDraggable(0).Sprite != null ? containers[0].GetDraggable(0).Sprite.name : containers[0].GetDraggable(0).Sentence);
            choicesList.Add(containers[0].GetDraggable(1).Sprite != null ? containers[0].GetDraggable(1).Sprite.name : containers[0].GetDraggable(1).Sentence);
            choicesList.Add(containers[1].GetDraggable(0).Sprite != null ? containers[1].GetDraggable(0).Sprite.name : containers[1].GetDraggable(0).Sentence);
            choicesList.Add(containers[1].GetDraggable(1).Sprite != null ? containers[1].GetDraggable(1).Sprite.name : containers[1].GetDraggable(1).Sentence);

            // Order inside a container is free. With answers ["apple","pear","Carro","bus"], left
            // ["pear","apple"] with right ["bus","Carro"] passes, while swapping "pear" and "bus"
            // fails.
            result &= choicesList[0] == answersList[0] || choicesList[0] == answersList[1];
            result &= choicesList[1] == answersList[0] || choicesList[1] == answersList[1];

            result &= choicesList[2] == answersList[2] || choicesList[2] == answersList[3];
            result &= choicesList[3] == answersList[2] || choicesList[3] == answersList[3];
        }   

        if (result)
        {
            delay = ShowPositiveFeedback();
        }
        else
        {
            StartCoroutine(ShowFeedback());
            delay = ShowNegativeFeedback(string.Empty);
        }

        SendAnswer(exercise, text, result);

        HideFeedback(delay);

        GetNextExercise(delay);
    }

    private IEnumerator ShowFeedback()
    {
        // Waits 3.5 seconds before correcting, then SortUI(0) shows both target rows.
        yield return new WaitForSeconds(3.5f);

        SortUI(0);

        for (int j = 0; j < answersList.Count; j++)
        {
            // Takes the first draggable whose image name, or sentence if it has no image, equals
            // the j-th answer. The first two answers go to the left container and the rest to the
            // right.
            DragAndDropDraggable draggable = draggables.Find(d => d.Sprite != null ? d.Sprite.name == answersList[j] : d.Sentence == answersList[j]);
            draggable.MoveTo(j < 2 ? containers[0] : containers[1]);
        }
    }
    private struct ItemSettings
    {
        public Sprite sprite;
        public string sentence;
        public Color color;
        public Sprite background;
        public string answer;

        public ItemSettings(Sprite sprite, string sentence, Color color, Sprite background, string answer)
        {
            this.sprite = sprite;
            this.sentence = sentence;
            this.color = color;
            this.background = background;
            this.answer = answer;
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
