/*
 * Payload types for interface messages. Every one carries a UIEventType, and the subclasses add
 * the value for one kind of message.
 */
using UnityEngine;

public class UIEventsArgs
{
	public UIEventType eventType;
}

public class UIEventsValueChangedArgs : UIEventsArgs
{
	public int NewValue { get; set; }
}

public class UIEventsTournamentArgs : UIEventsArgs
{
	public M3Tournaments.M3TournamentType TournamentType { get; set; }
}

public class UIEventsMailsArgs : UIEventsArgs
{
	public string MailId { get; set; }
}

public class UIEventsMessagesArgs : UIEventsArgs
{
	public int count;
}

public class UIEventsPetArgs : UIEventsArgs
{
	public PetAnimal petAnimal;
}

public class UIEventsPlantArgs : UIEventsArgs
{
	public PlantElement plantElement;
}
