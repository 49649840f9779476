/*
 * Empty type. The presence of the GoalYogurt element is all it carries.
 */
namespace Match3Level
{
    public class GoalYogurt
    {

    }
}
