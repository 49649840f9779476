/*
 * Group name constants for tutorial nodes; actions carry the ACTION name.
 */
namespace Match3Engine.NewFUE
{
    public class FUEAttribute
    {
        public const string CONDITION = "Condition";
        public const string ACTION = "Action";
    }
}
