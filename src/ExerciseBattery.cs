using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lista de ejercicios. Facilita la insercción y eliminación de estos.
/// También le indica al juego si ya se han respondido estos.
/// </summary>
[System.Serializable]
public class ExerciseBattery
{
    public List<Exercise> battery;
    public List<bool> answered;
    public bool isAnswered;

    /// <summary>
    /// Inicializa toda la batería de ejercicios, ready to go!
    /// </summary>
    /// <param name="exercises"></param>
    /// <param name="size"></param>
    /// <param name="random"></param>
    /// <param name="level"></param>
    public ExerciseBattery(List<Exercise> exercises, int size, int level, bool random = true)
    {
        battery = new List<Exercise>();
        answered = new List<bool>();

        index = 0;

        Debug.LogWarning("Nivel Seleccionado: " + level);


        // An empty lesson gives a battery that already counts as finished, so GetExercise returns
        // null.
        if(exercises.Count == 0)
        {
            isAnswered = true;
            return;
        }

        // When size is larger than the exercise count, exercises are repeated in order and the
        // level filter is skipped.
        if (size > exercises.Count)
        {
            int start = 0;
            for (int i = 0; i < size; i++)
            {
                if (start >= exercises.Count) start = 0;
                battery.Add(exercises[start++]);
            }
        }
        else
        {
            if (random)
            {
                // Level 0 means any level. For any other level, only that level's exercises are
                // drawn, so the battery holds at most as many as the level has.
                List<Exercise> pool = level == 0 ? exercises : exercises.FindAll(e => e.level == level);
                for (int i = 0; i < size && i < pool.Count; i++)
                {
                    bool isInvalid = true;
                    Exercise exercise = null;
                    // Draws until it finds an exercise not yet taken; this ends only because the
                    // draws are at most the pool's count.
                    while (isInvalid)
                    {
                        exercise = pool[Random.Range(0, pool.Count)];
                        isInvalid = battery.Contains(exercise);
                    }
                    
                    battery.Add(exercise);
                }
            }
            else
            {
                for (int i = 0; i < size; i++)
                {
                    if(level == 0)
                        battery.Add(exercises[i]);
                    else
                        if (exercises[i].level == level)
                            battery.Add(exercises[i]);
                }
            }
        }

        answered.Clear();
        for (int i = 0; i < battery.Count; i++)
        {
            answered.Add(false);
        }

        if (random)
            Shuffle();
    }

    public void Shuffle()
    {
        int n = battery.Count;
        while (n > 1)
        {
            n--;
            // Swaps battery and answered together so each flag stays with its exercise.
            int k = UnityEngine.Random.Range(0, n + 1);
            Exercise value = battery[k];
            bool boolValue = answered[k];
            battery[k] = battery[n];
            answered[k] = answered[n];
            battery[n] = value;
            answered[n] = boolValue;
        }
    }

    public void AddExercise(Exercise exercise)
    {
        battery.Add(exercise);
        answered.Add(false);
        CheckBattery();
    }

    public void RemoveExercise(Exercise exercise)
    {
        if (battery.Contains(exercise))
        {
            // Removes the exercise together with its flag, so each flag stays with its exercise.
            answered.RemoveAt(battery.IndexOf(exercise));
            battery.Remove(exercise);
        }
        CheckBattery();
    }

    public int index;

    /// <summary>
    /// Retorna el siguiente ejercicio.
    /// </summary>
    /// <returns></returns>
    public Exercise GetExercise()
    {
        // Starts the response timer even when no exercise is returned.
        _answerGivedTime = Time.time;
        if (battery.Count == 0 || isAnswered)
        {
            return null;
        }

        // Wraps around, so exercises repeat until all of them are answered.
        if (index >= battery.Count)
            index = 0;

        currentExercise = battery[index++];
        return currentExercise;
    }

    private float _answerGivedTime;
    public float responseTime { get => Time.time - _answerGivedTime; }

    public void CheckBattery()
    {
        isAnswered = true;
        for (int i = 0; i < answered.Count; i++)
        {
            isAnswered &= answered[i];
        }
    }

    private Exercise currentExercise;

    /// <summary>
    /// Marca el ejercicio como respondido.
    /// </summary>
    public void AnsweredExercise()
    {
        // If currentExercise is not found, index 0 is marked; for duplicates, the last match not
        // yet answered is marked, or the first match when every copy is answered.
        int index = 0;
        for (int i = 0; i < battery.Count; i++)
        {
            if (battery[i] == currentExercise && (!answered[i] || battery[index] != currentExercise))
            {
                index = i;
            }
        }
        answered[index] = true;
        CheckBattery();
    }
}
