using UnityEngine;
using Framework.Utils;
using System.Collections.Generic;
using System;
using Dorreria;

/// <summary>
/// Guarda una lista de todas las respuestas que ha dado un jugador a lo largo de la partida.
/// </summary>
[System.Serializable]
public class AnswersList
{
    public string username;
    public string team;
    public string key;
    public string subject;
    public string grade;
    public string axis;
    public string title;
    public string lesson;
    public int frozen_times = 0;
    public string session_date;
    public string session_hash;

    public List<Answer> answers;

    public string app_version;
    public string platform;
    public string device;

    public AnswersList(PlayerController player, Lesson lesson)
    {
        // Stamped once, when the object is created; UpdateData never changes it.
        session_date = string.Format("{0:MM-dd-yyyy HH:mm}", DateTime.Now);
        UpdateData(player, lesson);
        answers = new List<Answer>();
    }

    /// <summary>
    /// Agrega la respuesta a la lista.
    /// </summary>
    /// <param name="answer"></param>
    public void Add(Answer answer)
    {
        // answers can be null after deserialization, so the list is made again before use.
        if (answers == null) answers = new List<Answer>();
        answers.Add(answer);
    }

    /// <summary>
    /// Remove all answers.
    /// </summary>
    public void Clear() 
    {
        if (answers == null) answers = new List<Answer>();
        answers.Clear();
    }

    public void UpdateData(PlayerController player, Lesson lesson)
    {
        username = player.data.user_name;
        team = player.team;
        // With a null lesson, only the username and team are refreshed.
        if (lesson == null) return;
        key = lesson.key;
        subject = lesson.subject;
        grade = lesson.grade;
        axis = lesson.axis;
        title = lesson.title;
        this.lesson = lesson.lesson;
    }
}
