/*
 * Tutorial controller for timed levels; every behavior comes unchanged from FUEController.
 */
using DG.Tweening;
using Match3Engine.NewFUE;
using UnityEngine;

namespace Match3Engine
{
	public class TimeLevelFUEController : FUEController
	{
        public TimeLevelFUEController()
		{
            
		}
	}
}
