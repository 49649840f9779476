/*
 * Base for steps that highlight several points, with arrow pivot and rotation; subclasses refill
 * positions in GetPositions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.NewFUE
{
	public abstract class FUESearchStepData : FUEWithAdditionalItemsStepData
	{
		public Vector2 arrowPivot;
		public Vector3 arrowRotation;
		protected List<Vector2> positions = new List<Vector2>();

		protected FUESearchStepData()
		{

		}

		public virtual List<Vector2> GetPositions()
		{
			return positions;
		}
	}
}
