/*
 * Serializable pairing of a board type, a type key and a level number; IsReady is true only when
 * all three equal the given values.
 */
using System;

[Serializable]
public class LevelCondition
{
	public Match3Engine.Match3Type match3Type;
	public string match3TypeKey;
	public int match3Level;
	public bool IsReady(Match3Engine.Match3Type match3Type, string match3TypeKey, int match3Level)
	{
		return (this.match3Type == match3Type && this.match3TypeKey == match3TypeKey && this.match3Level == match3Level);
	}
}
