/*
 * Save record with Add, Levels, PrevScores and Frozen, written by the generic
 * ExtendedSaveItemSerializer under one-letter keys.
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(ExtendedSaveItemSerializer<M3TournamentSaveItem>))]
public class M3TournamentSaveItem
{
    [ExtendedDataMember("a")]
    public int Add { get; set; }

    [ExtendedDataMember("l")]
    public int Levels { get; set; }

    [ExtendedDataMember("p")]
    public string PrevScores { get; set; }

    [ExtendedDataMember("f")]
    public bool Frozen { get; set; }
}
