/*
 * Models a container whose shown fill level moves gradually toward a target. FillIn shifts the
 * target FillingProgressLimit within 0..Capacity and, if no run is active, starts a coroutine that
 * each frame moves FillingProgress toward the target at ProccesSpeed per second. The coroutine
 * raises events on start, on every step and on finish, then OnFilled or OnEmptied.
 * ReservedCapacity is a separate clamped counter that the fill routine never reads.
 */
using UnityEngine;
using UnityEngine.Events;

public class LiquidBottle : MonoBehaviour, ILiquidBottle
{
	#region Values

	public float ReservedCapacity { get; private set; }

	public float FillingProgress { get; private set; }
	public float FillingProgressLimit { get; private set; }

	private float _capacity;
	public float Capacity
	{
		get { return _capacity; }
		// Negative values are stored as 0.
		set { _capacity = Mathf.Clamp(value, 0.0f, float.MaxValue); }
	}

	public float ProccesSpeed;

	#endregion Values

	#region Checks

	public bool Filled { get { return Capacity <= FillingProgress; } }
	public bool Emptied { get { return FillingProgress <= 0; } }

	public bool FullReserve { get { return Capacity <= ReservedCapacity; } }
	public bool EmptyReserve { get { return ReservedCapacity <= 0; } }

	private bool _processing;
	public bool Processing { get { return _processing; } }

	#endregion Checks

	#region Change

	public void ReserveCapacity(float amount)
	{
		// Clamped to 0..Capacity; e.g. Capacity 10 and reserve 8: amount 5 gives 10, amount -20
		// gives 0.
		var newValue = Mathf.Clamp(ReservedCapacity + amount, 0, Capacity);

		// Holds exactly when the clamped value differs from the current one.
		if (ReservedCapacity < newValue || newValue < ReservedCapacity)
		{
			ReservedCapacity = newValue;
		}
	}

	public void FillIn(float amount)
	{
		// Negative amounts drain; e.g. Capacity 10 and limit 7: FillIn(5) sets the limit to 10,
		// FillIn(-9) sets it to 0.
		float newValue = Mathf.Clamp(FillingProgressLimit + amount, 0, Capacity);

		if (FillingProgressLimit < newValue || newValue < FillingProgressLimit)
		{
			FillingProgressLimit = newValue;

			// Only one routine runs at a time; a limit change during a run is picked up because
			// the loop re-reads the limit every frame.
			if (!_processing)
			{
				_processing = true;
				StartCoroutine(ProccesRoutine());
			}
		}
	}

	public override string ToString()
	{
		return string.Format("{0} Liquid: {1}, FillingProgress: {2}, FillingProgressLimit: {3}, Capacity: {4}, Filled: {5}, Emptied: {6}", gameObject.name, ReservedCapacity, FillingProgress, FillingProgressLimit, Capacity, Filled, Emptied);
	}

	#endregion Changes

	#region Routines

	private System.Collections.IEnumerator ProccesRoutine()
	{
		EventHelper.SafeCall(OnProccessingStart, this);

		// Ends on exact equality, which MoveTowards reaches by returning the target once it is
		// within one step.
		while (FillingProgress != FillingProgressLimit)
		{
			FillingProgress = Mathf.MoveTowards(FillingProgress, FillingProgressLimit, Time.deltaTime * ProccesSpeed);
			EventHelper.SafeCall(OnProccesing, this);

			yield return 0;
		}

		// Cleared before the finish events, so a handler that calls FillIn starts a fresh run.
		_processing = false;
		EventHelper.SafeCall(OnProccessingFinish, this);

		// When Capacity is 0 both checks hold, and only OnFilled fires.
		if (Filled) { EventHelper.SafeCall(OnFilled, this); }
		else if (Emptied) { EventHelper.SafeCall(OnEmptied, this); }
	}

	#endregion Routines

	#region Events

	public UnityAction<LiquidBottle> OnFilled;
	public UnityAction<LiquidBottle> OnEmptied;
	public UnityAction<LiquidBottle> OnProccesing;

	public UnityAction<LiquidBottle> OnProccessingStart;
	public UnityAction<LiquidBottle> OnProccessingFinish;

	#endregion Events
}
