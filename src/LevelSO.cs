/*
 * Asset type wrapping one Level value so level data can live in a ScriptableObject.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LevelSO : ScriptableObject
{
    public Level level;
}
