using System;
using System.Collections.Generic;
using System.Text;

public class MechanicsCollector
{
	/// <summary>
	/// Holds each distinct mechanic id found by CollectMechanics, across every call, because
	/// nothing here ever clears it.
	/// </summary>
	private List<string> _mechanics = new List<string>();

	public string MechanicsToString()
	{
		// Sorts the stored list in place, so later GetMechanics calls also see the sorted order.
		// For example, ["ice", "blocks"] becomes "blocks;ice", and an empty list yields an empty
		// string.
		_mechanics.Sort();
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < _mechanics.Count; i++)
		{
			stringBuilder.Append(_mechanics[i]);
			// Adds a separator only between items, so the result never ends with ";".
			if (i < _mechanics.Count - 1)
			{
				stringBuilder.Append(";");
			}
		}
		return stringBuilder.ToString();
	}

	public List<string> GetMechanics()
	{
		// Returns the live list rather than a copy, so changes made by the caller also change this
		// collector's state.
		return _mechanics;
	}

	public void CollectMechanics(Match3Level.FieldData fieldData)
	{
		// A null field adds nothing and leaves earlier results as they are.
		if (fieldData == null)
		{
			return;
		}
		// This must be non-null whenever fieldData is, because every IsAnyCellData check below
		// reads its Length.
		Match3Level.LineData[] lines = fieldData.lines;
		if (fieldData.goal1 != null)
		{
			AddMechanic($"goal_{fieldData.goal1.colorId}");
		}
		if (fieldData.goal2 != null)
		{
			AddMechanic($"goal_{fieldData.goal2.colorId}");
		}
		if (fieldData.goal3 != null)
		{
			AddMechanic($"goal_{fieldData.goal3.colorId}");
		}
		if (fieldData.starGoal1 != null)
		{
			AddMechanic($"star_{fieldData.starGoal1.colorId}");
		}
		if (fieldData.starGoal2 != null)
		{
			AddMechanic($"star_{fieldData.starGoal2.colorId}");
		}
		if (fieldData.photoFragment != null)
		{
			AddMechanic("photos");
		}
		if (fieldData.lizardSettings != null)
		{
			AddMechanic("lizard");
		}
		if (fieldData.jam != null)
		{
			AddMechanic("jam");
		}
		if (fieldData.colorBottles != null)
		{
			AddMechanic("vail");
		}
		if (fieldData.turtleGoal != null)
		{
			AddMechanic("turtleGoal");
		}
		if (fieldData.snailGoal != null)
		{
			AddMechanic("snailGoal");
		}
		// Each cell check scans the whole grid again and stops at its first match, so a field with
		// no matches is walked once per check.
		if (IsAnyCellData((Match3Level.CellData x) => x.block > 0, lines))
		{
			AddMechanic("blocks");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.ice > 0, lines))
		{
			AddMechanic("ice");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.fruit == 6, lines))
		{
			AddMechanic("nuts");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.locks > 0, lines))
		{
			AddMechanic("rope");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.streamCel, lines))
		{
			AddMechanic("transporter");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.isFruitBox, lines))
		{
			AddMechanic("fountain");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.borderLeft || x.borderRight || x.borderUpper || x.borderDown, lines))
		{
			AddMechanic("wall");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.countFreeMoves > 0, lines))
		{
			AddMechanic("addMove");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.rabbitHole != 0, lines))
		{
			AddMechanic("portals");
		}
		if (IsAnyCellData((Match3Level.CellData x) => !string.IsNullOrEmpty(x.mud), lines))
		{
			AddMechanic("earth");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.rock, lines))
		{
			AddMechanic("stone");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.yogurt > 0, lines))
		{
			AddMechanic("yogurt");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.ladyBug > 0, lines))
		{
			AddMechanic("ladyBud");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.turtle, lines))
		{
			AddMechanic("turtle");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.gardenBox > 0, lines))
		{
			AddMechanic("toolbox");
		}
		if (IsAnyCellData((Match3Level.CellData x) => x.snail, lines))
		{
			AddMechanic("snail");
		}
	}

	/// <summary>
	/// Tests cells line by line and returns true at the first cell the predicate accepts, or false
	/// if none does, including when there are no lines or no cells.
	/// </summary>
	private bool IsAnyCellData(Predicate<Match3Level.CellData> predicate, Match3Level.LineData[] lines)
	{
		for (int i = 0; i < lines.Length; i++)
		{
			for (int j = 0; j < lines[i].cells.Length; j++)
			{
				if (predicate(lines[i][j]))
				{
					return true;
				}
			}
		}
		return false;
	}

	private void AddMechanic(string id)
	{
		// Contains keeps each id unique while preserving the order ids were first added, until
		// MechanicsToString sorts the list.
		if (!_mechanics.Contains(id))
		{
			_mechanics.Add(id);
		}
	}
}
