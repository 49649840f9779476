/*
 * Pairs a name and a queue flag with two caller-supplied predicates. ShouldScheduleFUE and
 * ShouldShowFUE invoke their predicate on every call, so the answers reflect state at call time
 * rather than at construction.
 */
using System; 
using UnityEngine;

public class SchedulableFUE {

	Func<bool> _shouldSheduleCondition;
	Func<bool> _shouldLoadCondition;


	/// <summary>
	/// Delegates are stored as given; a null one throws only when its query method runs.
	/// </summary>
	public SchedulableFUE(string fueName, Func<bool> shouldScheduleCondition, Func<bool> shouldLoadCondition, bool useQueue = false) {

		this.Name = fueName;
		_shouldSheduleCondition =  shouldScheduleCondition;
		_shouldLoadCondition = shouldLoadCondition;
		UseQueue = useQueue;
	}

	public string Name {
		get;
		private set;
	}

	public bool UseQueue {
		get;
		private set;
	}

	public bool ShouldScheduleFUE() {
		return _shouldSheduleCondition();
	}

	public bool ShouldShowFUE() {
		return _shouldLoadCondition();
	}
}
