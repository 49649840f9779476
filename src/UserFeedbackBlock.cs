/*
 * Saved record of the feedback level seed and last feedback time.
 */
using GameDevWare.Serialization;
using UnityEngine;
/// <summary>
/// Serialized under the short keys s and t.
/// </summary>
[TypeSerializer(typeof(ExtendedSaveItemSerializer<UserFeedbackBlock>))]
public class UserFeedbackBlock
{
    [ExtendedDataMember("s")]
    public int levelSeed { get; set; }

    [ExtendedDataMember("t")]
    public int lastLevelFeedbackTime { get; set; }
}
