/*
 * Runs the base FUEController tutorial flow with no added behaviour.
 */
using UnityEngine;
using Match3Engine.NewFUE;

namespace Match3Engine
{
    public class Level95FUEController : FUEController
    {
    }
}
