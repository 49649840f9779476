/*
 * Adds nothing to FUEController and runs the base tutorial flow unchanged.
 */
using Match3Engine.NewFUE;
using UnityEngine;

namespace Match3Engine
{
    public class Level221FUEController : FUEController
    {
    }
}
