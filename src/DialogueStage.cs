using System;

/// <summary>
/// One stage of a Dialogue asset, kept in order in the asset's stages array.
/// </summary>
[Serializable]
public class DialogueStage
{
}
