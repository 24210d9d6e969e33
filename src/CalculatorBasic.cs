/*
 * Lays out a fill-in exercise whose question ends with "=". SetUp resets the digit and blank state
 * shared with CalculatorPanel and despawns the previous pooled objects. It then spawns one focused
 * blank over the first Basicpart text and fills it with one underscore per character of the first
 * answer string. Questions without a trailing "=" go to GetNextExercise instead. CheckAnswer later
 * submits the blank's entered text through SelectAnswer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Framework.Pooling;
using UnityEngine;
using UnityEngine.UI;

public class CalculatorBasic : CalculatorPanel
{

    [Space(2)]
    [Header("Especificos")]
    [SerializeField]
    private Text[] Basicpart;
    public Transform BasicContainer;

    public override void SetUp(Exercise exercise)
    {
        this.exercise = exercise;

        digitPos = null;
        currentDigit = 0;
        Answer = "";
        currentBlankIndex = 0;

        // Only the references are dropped here; the pooled objects themselves go back to their
        // pools in ClearAll below.
        if (blanks != null)
        {
            for (int i = 0; i <= blanks.Length - 1; i++)
            {
                if (blanks[i] != null)
                    blanks[i] = null;
            }
        }

        // Coroutines can only start on an active object, so an inactive panel steps ClearAll here
        // directly; its despawns all run before its first yield.
        if (gameObject.activeInHierarchy)
            StartCoroutine(ClearAll());
        else
            ClearAll().MoveNext();


        if (exercise != null)
        {
            // The question must be non-empty, since its last character is read.
            string question = exercise.question;

            // The blank is laid out only when the question ends with "="; otherwise the exercise is
            // skipped, as the underscore loop below needs the blank.
            if (question[question.Length - 1].ToString().Contains("="))
            {
                Basicpart[0].gameObject.SetActive(true);
                Basicpart[1].gameObject.SetActive(true);
                // Basicpart[1] shows the whole question, while Basicpart[0] only supplies the
                // rectangle the blank is placed on.
                Basicpart[1].text = question;
                blanks = new PoolManaged[1];
                digitsPerBlank = new int[2];
                currentDigitsPerBlank = new int[2];
                // Focused and stored in selectedBlank at once, so the blank starts selected
                // without the player clicking it.
                blanks[0] = PoolManager.SpawnAt(blank, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0), BasicContainer, gameObject);
                blanks[0].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                blanks[0].gameObject.GetComponent<BlankSpace>().SetFoccus();
                blanks[0].gameObject.GetComponent<Button>().interactable = true;
                selectedBlank = blanks[0].gameObject;
                blanks[0].GetComponent<RectTransform>().anchorMax = Basicpart[0].rectTransform.anchorMax;
                blanks[0].GetComponent<RectTransform>().anchorMin = Basicpart[0].rectTransform.anchorMin;
                blanks[0].GetComponent<RectTransform>().anchoredPosition = Basicpart[0].rectTransform.anchoredPosition;
                // After Basicpart[0]'s anchors and position are copied, these offsets inset the
                // blank 20 units from each horizontal side of that rectangle.
                blanks[0].GetComponent<RectTransform>().offsetMin = new Vector2(20, 0);
                blanks[0].GetComponent<RectTransform>().offsetMax = new Vector2(-20, 0);
                blanks[0].GetComponent<RectTransform>().localPosition -= new Vector3(0, 0);

            }
            else
            {
                GetNextExercise();
                return;
            }
            // UNDERSCORE SPAWN BASIC
            String aux = exercise.answer[0];

            int j = 0;
            // One slot per character of the first answer; e.g. answer "42" spawns two underscores
            // and sets digitsPerBlank[0] to 2.
            digitPos = new PoolManaged[exercise.answer[0].Length];
            for (int i = 0; i < aux.Length; i++)
            {

                // j stays 0, so every underscore is parented to the single blank, and the
                // BlankSpace fields below get the same values on each pass.
                digitPos[i] = PoolManager.SpawnAt(underscore, new Vector3(0, -20, 0), new Quaternion(0, 0, 0, 0), blanks[j].transform, gameObject);
                digitPos[i].transform.localScale = new Vector3(1f, 1f, 1f);
                digitPos[i].GetComponent<Text>().text = "_";
                blanks[j].GetComponent<BlankSpace>().expected = aux;
                blanks[j].GetComponent<BlankSpace>().answer = "";
                blanks[j].GetComponent<BlankSpace>().manager = this;
                digitsPerBlank[j] = aux.Length;
            }

        }
        // Runs even when exercise is null, which leaves only the cleared panel marked inUse.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        inUse = true;

    }

    public override void CheckAnswer()
    {
        base.CheckAnswer();
        // Needs blanks[0] from SetUp; the blank's answer is copied into tempAnswer before being
        // submitted.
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
