/*
 * Runs find-the-object exercises. SetUp picks or instantiates the FindObjectTemplate named by
 * exercise.image and checks that the target item aux1 exists. It then shows the question with aux3
 * highlighted and hints from aux2, and unblocks the items one second later. The template reports
 * the player's pick through SetAnswer, which enables the select button. SelectAnswer scores the
 * pick against aux1, reveals the correct item after a second when the pick is wrong, and sends the
 * result on. Instantiated templates are cached in templatesLocated and reused by later exercises
 * with the same image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FindObjectMechanic : AnswerPanel
{
    [SerializeField, Header("Find Object Parameters")]
    private Text sentenceLabel;
    [SerializeField]
    private Button selectButton;
    [SerializeField]
    private RectTransform templateContainer;
    [SerializeField]
    private GameObject hintImageContainer;
    [SerializeField]
    private Sprite unknow;
    [SerializeField]
    private Image[] hintImage;
    [SerializeField]
    private Image[] arrow;

    [SerializeField]
    private List<FindObjectTemplate> templateList;
    [SerializeField]
    private List<FindObjectTemplate> templatesLocated;

    private FindObjectTemplate currentTemplate;
    private string answer;

    private void Awake()
    {
        // The cache starts empty on every Awake, and any serialized entries are discarded.
        templatesLocated = new List<FindObjectTemplate>();
    }

    public override void SetUp(Exercise exercise)
    {
        this.exercise = exercise;

        if (exercise != null)
        {
            string templateID = exercise.image;
            currentTemplate = null;
            // A cached template is reused first; ForEach has no break, so with several matches the
            // last one becomes current.
            templatesLocated.ForEach(delegate (FindObjectTemplate template) {
                if(template.ID == templateID)
                {
                    HideAllTemplates(template);
                    currentTemplate = template;
                    currentTemplate.SetUp(this);
                }
            });
            if (currentTemplate == null) {
                templateList.ForEach(delegate (FindObjectTemplate template) {
                    if (template.ID == templateID)
                    {
                        // Every cached template is hidden before the new instance is added, so the
                        // new instance is the only one not switched off here.
                        HideAllTemplates();
                        FindObjectTemplate instance = Instantiate(
                            template.gameObject, templateContainer, false)
                            .GetComponent<FindObjectTemplate>();
                        templatesLocated.Add(instance);
                        currentTemplate = instance;
                        currentTemplate.SetUp(this);
                    }
                });
            }
            // A missing template, or a target aux1 the template lacks, skips to the next exercise
            // without showing anything.
            if (currentTemplate == null)
            {
                Debug.LogWarning("Found Object Mechanic template not found");
                GetNextExercise();
                return;
            }
            if (!currentTemplate.Contains(exercise.aux1))
            {
                Debug.LogWarning(exercise.aux1 + " is not in " + templateID);
                GetNextExercise();
                return;
            }
            sentenceLabel.text = StringValidation
                            .HighlightSentence(exercise.question, exercise.aux3);
            SetUpHint(this.exercise.aux2);
            selectButton.interactable = false;
            currentTemplate.BlockItems();
            currentTemplate.UnselectAllItems();
            // Items stay blocked for one second after setup, so taps during that time are not
            // taken.
            StartCoroutine(UnBlockItemsCoroutine());
            return;
        }
        Debug.LogWarning("An null exercise has arrived.");
        GetNextExercise();
    }
    private IEnumerator UnBlockItemsCoroutine()
    {
        yield return new WaitForSeconds(1f);
        currentTemplate.UnblockItems();
    }
    public void SetAnswer(string answer)
    {
        this.answer = answer;
        // An empty answer, which the template sends when a pick is cleared or invalid, keeps the
        // select button off.
        selectButton.interactable = answer != string.Empty;
    }
    public void SelectAnswer()
    {
        float feedbackTime = 0;
        currentTemplate.BlockItems();
        currentTemplate.UnselectAllItems();
        selectButton.interactable = false;
        bool isRight = exercise.aux1 == answer;
        if (isRight)
        {
            feedbackTime = ShowPositiveFeedback();
        }
        else
        {
            // On a wrong answer, the correct item is revealed a second later through the
            // template's feedback path.
            StartCoroutine(ShowFeedback());
            feedbackTime = ShowNegativeFeedback(string.Empty);
        }
        SendAnswer(exercise, answer, isRight);
        HideFeedback(feedbackTime);
        GetNextExercise(feedbackTime);
    }
    private IEnumerator ShowFeedback()
    {
        yield return new WaitForSeconds(1f);
        currentTemplate.Feedback(exercise.aux1);
    }
    private void HideAllTemplates(FindObjectTemplate exception = null) {
        // Only templates whose ID matches the exception's stay active; null entries are skipped.
        string exceptionID = exception ? exception.ID : string.Empty;
        templatesLocated.ForEach(delegate (FindObjectTemplate template) {
            if (template != null)
            {
                template.gameObject.SetActive(template.ID == exceptionID);
            }
        });
    }
    private void SetUpHint(string unparsedIDs)
    {
        FindObjectTemplate template = currentTemplate;
        if (currentTemplate == null || hintImageContainer == null)
        {
            return;
        }
        template.StopAllHints();
        if (template.hintAllItems)
        {
            template.PushableSignal();
        }
        if (unparsedIDs == string.Empty)
        {
            hintImageContainer.SetActive(false);
            return;
        }
        // Spaces are stripped before splitting, so "cup, key" yields "cup" and "key". Hint ignores
        // any ID the template lacks.
        string[] IDs = unparsedIDs.Replace(" ", "").Split(',');
        template.Hint(IDs);
        if (!currentTemplate.useImageHint)
        {
            hintImageContainer.SetActive(false);
            return;
        }
        //Enable image container
        hintImageContainer.SetActive(true);
        //Count showable images
        int showableImages = 0;
        for (int i = 0; i < IDs.Length; i++)
        {
            if (template.Find(IDs[i]) != null || IDs[i] == "?")
            {
                showableImages++;
            }
        }
        // If any ID is neither a template item nor "?", the hint strip collapses to one slot
        // showing the unknow sprite, as long as no item has the ID "?".
        if (showableImages != IDs.Length)
        {
            showableImages = 1;
            IDs[0] = "?";
        }
        //Disable all images
        foreach (var hint in hintImage)
        {
            hint.transform.parent.gameObject.SetActive(false);
        }
        foreach (var arr in arrow)
        {
            arr.gameObject.SetActive(false);
        }
        // Slot i gets the item's sprite or unknow, and arrow i-1 joins it to the previous slot, so
        // "cup,?,key" shows three images and two arrows. hintImage and arrow must have at least
        // that many entries.
        for (int i = 0; i < showableImages; i++)
        {
            hintImage[i].transform.parent.gameObject.SetActive(true);
            FindObjectItem item = template.Find(IDs[i]);
            if (item != null)
            {
                hintImage[i].sprite = item.GetSprite();
            }
            else
            {
                hintImage[i].sprite = unknow;
            }
            if (i > 0)
            {
                arrow[i - 1].gameObject.SetActive(true);
            }
        }
    }
}
