/*
 * Serializable string-to-Lesson dictionary type, letting Unity store lessons by key.
 */
using System;

using RotaryHeart.Lib.SerializableDictionary;

[Serializable]
public class LessonDictionary : SerializableDictionaryBase<string, Lesson> { }
