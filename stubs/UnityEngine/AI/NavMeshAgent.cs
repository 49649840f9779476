// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine, not served by any registry): the game's files name the
// UnityEngine.AI namespace but call none of its members, so the agent is here only as the namespace's type.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
    }
}
