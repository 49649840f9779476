/*
 * PropertyAttribute marker with no members of its own.
 */
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public class SpecialStepFieldDataAttribute : PropertyAttribute
    {
    }
}
