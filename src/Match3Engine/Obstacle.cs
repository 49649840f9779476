/*
 * A fixed piece whose setup does nothing; it only carries a passable flag that defaults to false.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Obstacle : Immovable 
    {
        public bool passable = false;

        public override void Initialize()
		{
			
	    }
	    
    }
}
