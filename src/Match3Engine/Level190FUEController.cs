/*
 * A plain FUEController subclass that inherits the whole step-running flow.
 */
using Match3Engine.NewFUE;
using UnityEngine;

namespace Match3Engine
{
    public class Level190FUEController : FUEController
    {
    }
}
