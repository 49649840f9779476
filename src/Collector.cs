/*
 * An immovable field item whose Initialize does nothing.
 */
using UnityEngine;
using Match3Engine;
using DG.Tweening;

public class Collector : Immovable
{
    public override void Initialize()
    {

    }
}
