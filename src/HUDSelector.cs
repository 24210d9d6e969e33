/*
 * Shows the answer pad that matches an exercise's mechanic. Pads are instantiated from the prefab
 * array under root on first use, kept in padClones and reused afterwards, and every other pad is
 * hidden before the chosen one is set up with the exercise.
 */
using System.Collections.Generic;
using Framework.Utils;
using UnityEngine;
using Dorreria.Games.QuestionModes;

public class HUDSelector : MonoSingleton<HUDSelector>
{
    [SerializeField] private Transform root;
    [SerializeField] private AnswerPanel[] _padPrefabs;
    private List<AnswerPanel> padClones;

    [System.Serializable]
    public struct Pad
    {
        public string name;
        public AnswerPanel _HUD;
    }

    private Pad activePad;

    public AnswerPanel[] padPrefabs
    {
        get { return _padPrefabs; }
    }

    private void Awake()
    {
        padClones = new List<AnswerPanel>();
    }

    /// <summary>
    /// Selecciona un pad a partir de una mecánica.
    /// </summary>
    /// <param name="exercise"></param>
    public void ShowPad(Exercise exercise)
    {
        var mode = exercise.mechanic;
        // Runs before the lookup, so when no prefab matches, every other pad is already hidden and
        // nothing is shown.
        HidePads(mode);

        AnswerPanel panel;

        if (padClones.Exists(x => x.mechanic == mode))
        {
            panel = padClones.Find(x => x.mechanic == mode);
        }
        else
        {
            GameObject prefab = null;
            // If several prefabs share the mechanic, the last one in the array is used.
            foreach (var p in padPrefabs)
                if (p.mechanic == mode)
                    prefab = p.gameObject;
            if (prefab == null)
            {
                Debug.Log("Pad no found");
                return;
            }

            panel = Instantiate(prefab, Vector3.zero, Quaternion.identity, root).GetComponent<AnswerPanel>();
            padClones.Add(panel);
            // A new pad exists now, so PadManager, when present, is asked to find subscribers
            // again.
            if (PadManager.Instance)
                PadManager.Instance.FindSubscribers();
        }

        if (!panel.gameObject.activeSelf)
            panel.gameObject.SetActive(true);

        panel.SetUp(exercise);
    }

    /// <summary>
    /// Desactiva a todos los otros pads.
    /// </summary>
    public void HidePads(string exception = "")
    {
        foreach (var p in padClones)
        {
            if (p.mechanic != exception)
                p.gameObject.SetActive(false);
        }
    }
}
