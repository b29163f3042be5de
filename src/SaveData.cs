/*
 * The serializable root of a save: every car's data under a string key, plus the current car
 * index.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveData
{
    public Dictionary<string, CarData> cars;
    public int index;
}
