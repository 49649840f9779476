/*
 * Serializable data that sorts level numbers by difficulty and groups those sets under a minimum
 * and maximum level bound.
 */
using System;

public enum LevelDifficulty
{
    Beginner,
    Middle,
    Hard
}

[Serializable]
public struct LevelWithDifficulty
{
    public LevelDifficulty levelDifficulty;
    public int[] levelsToPlay;
}

[Serializable]
public struct PLM3
{
    public uint minPlM3Level;
    public uint maxPlM3Level;
    public LevelWithDifficulty[] levelsToPlay;
}
