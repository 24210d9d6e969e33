/*
 * Lays out a completion exercise. SetUp clears the previous pooled blanks, digits and underscores
 * and shows the Compart texts. It writes the parsed question into Compart[0] and spawns one
 * focused blank over Compart[1], holding one underscore per character of the first answer. Any
 * question is accepted, and the blank is sized by the answer's length. CheckAnswer submits the
 * blank's entered text through SelectAnswer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.Pooling;
using UnityEngine;
using UnityEngine.UI;

public class CalculatorComplete : CalculatorPanel
{
    [Space(2)]
    [Header("Especificos")]
    [SerializeField]
    private Text[] Compart;
    public Transform CompleteContainer;
    public override void SetUp(Exercise exercise)
    {
        this.exercise = exercise;

        digitPos = null;
        currentDigit = 0;
        Answer = "";
        currentBlankIndex = 0;

        // References are only nulled here; the objects return to their pools in ClearAll.
        if (blanks != null)
        {
            for (int i = 0; i <= blanks.Length - 1; i++)
            {
                if (blanks[i] != null)
                    blanks[i] = null;
            }
        }

        // An inactive panel can't run coroutines, so ClearAll is stepped once by hand, which
        // finishes all three despawns before its yield.
        if (gameObject.activeInHierarchy)
            StartCoroutine(ClearAll());
        else
            ClearAll().MoveNext();


        if (exercise != null)
        {

            CompleteContainer.gameObject.SetActive(true);
            foreach (Text item in Compart)
            {
                item.gameObject.SetActive(true);
            }
            // Compart[1] is emptied because the blank is laid over its rectangle instead of its
            // text.
            Compart[1].gameObject.GetComponent<Text>().text = "";
            blanks = new PoolManaged[1];
            digitsPerBlank = new int[1];
            currentDigitsPerBlank = new int[1];
            blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), CompleteContainer, gameObject);
            blanks[0].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            blanks[0].gameObject.GetComponent<BlankSpace>().SetFoccus();
            blanks[0].gameObject.GetComponent<Button>().interactable = true;
            // The blank's Image stays hidden while its rectangle is moved and resized, and is
            // shown again once the layout values are set.
            blanks[0].gameObject.GetComponent<Image>().enabled = false;
            selectedBlank = blanks[0].gameObject;
            string aux = exercise.answer[0];

            // Colons become spaces without changing the length, so digitPos, sized from the raw
            // answer, still matches aux; e.g. "12:30" gives "12 30" with five underscores.
            aux = aux.Replace(":", " ");
            blanks[0].GetComponent<RectTransform>().anchorMax = Compart[1].rectTransform.anchorMax;
            blanks[0].GetComponent<RectTransform>().anchorMin = Compart[1].rectTransform.anchorMin;
            blanks[0].GetComponent<RectTransform>().anchoredPosition = Compart[1].rectTransform.anchoredPosition;
            // Width follows answer length: 4 or 5 characters widen the blank 100 units past each
            // side of Compart[1], 6 or more widen it 170, and shorter answers inset it 40. The top
            // edge always sits 20 units lower. E.g. "12 30" (5) takes the 100 case.
            if (aux.Length >= 4 && aux.Length < 6)
            {
                blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(-100, 0);
                blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(100, -20);
            }
            else if (aux.Length >= 6)
            {
                blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(-170, 0);
                blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(170, -20);
            }
            else
            {
                blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(40, 0);
                blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-40, -20);
            }
            blanks[0].GetComponent<RectTransform>().localPosition = blanks[0].GetComponent<RectTransform>().localPosition;
            blanks[0].gameObject.GetComponent<Image>().enabled = true;
            Compart[0].gameObject.GetComponent<Text>().text = StringValidation.ParseSentence(exercise.question);
            digitPos = new PoolManaged[exercise.answer[0].Length];
            for (int i = 0; i < aux.Length; i++)
            {
                digitPos[i] = PoolManager.SpawnAt(underscore, new Vector3(0, -20, 0), new Quaternion(0, 0, 0, 0), blanks[0].transform, gameObject);
                digitPos[i].transform.localScale = new Vector3(1f, 1f, 1f);
                digitPos[i].GetComponent<Text>().text = "_";
                // expected receives the space-substituted text, not the raw answer with colons.
                blanks[0].GetComponent<BlankSpace>().expected = aux;
                blanks[0].GetComponent<BlankSpace>().answer = "";
                blanks[0].GetComponent<BlankSpace>().manager = this; ;
                digitsPerBlank[0] = aux.Length;
            }

        }
        // With a null exercise this still runs, marking the emptied panel inUse.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        inUse = true;

    }

    public override void CheckAnswer()
    {
        base.CheckAnswer();
        // Reads the blank spawned in SetUp, so SetUp must first have run with an exercise.
        Answer = blanks[0].GetComponent<BlankSpace>().answer;
        tempAnswer.text = Answer;
        SelectAnswer(tempAnswer);
    }

    //Despawn all pool info
    public IEnumerator ClearAll()
    {
        underPool.DespawnAll();
        digitPool.DespawnAll();
        blankPool.DespawnAll();

        yield return new WaitForSeconds(0f);
    }
}
