/*
 * Runs the base FUEController tutorial flow and declares one private flag.
 */
using Match3Engine.NewFUE;
using UnityEngine;

namespace Match3Engine
{
    public class Level18FUEController : FUEController
    {
        bool inTask = false;
    }
}
