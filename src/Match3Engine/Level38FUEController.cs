/*
 * Runs the base FUEController tutorial flow with no added behaviour.
 */
using Match3Engine.NewFUE;
using UnityEngine;

namespace Match3Engine
{
    public class Level38FUEController : FUEController
    {
    }
}
