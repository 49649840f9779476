/*
 * Adds no members and uses FUEController's tutorial flow as is.
 */
using Match3Engine.NewFUE;
using UnityEngine;

namespace Match3Engine
{
    public class Level11FUEController : FUEController
    {
    }
}
