/*
 * Defines XML-configured conditions that gate content. Each condition reads its parameters from an
 * XML subtree in ReadXml, then Update recomputes the inherited _state from live game or quest
 * data, and the base GetState reports it. ReadXml must run before Update, since the fields keep
 * their defaults until parsed. Each parser calls the base parser first, reads each element's text
 * child by its lower-case element name, and logs unknown names. When a conversion fails it returns
 * false and keeps the fields already set.
 */
using UnityEngine;
using System.Xml;
using System;
using Assets.Scripts.Quests;

namespace XMLScriptableObjectTools 
{
	/// <summary>
	/// True while the player's absence time in minutes lies within the inclusive min..max range.
	/// </summary>
	public class ConditionAbsenceTimeAction : ScConditionBase {

		public int minAbsenceTime;
		public int maxAbsenceTime;
		
		public override void Update(){
            // With min 60 and max 1440, an absence of 60 or 1440 passes and 59 fails; when min is
            // greater than max the condition never passes.
            _state = MonoSingleton<GameController>.Instance.AbsenceTimeInMinutes >= minAbsenceTime && MonoSingleton<GameController>.Instance.AbsenceTimeInMinutes <= maxAbsenceTime;
		}

		/// <summary>
		/// Adds nothing of its own; it returns the base result unchanged.
		/// </summary>
		public override bool GetState (){
			return base.GetState();
		}
		
		public override bool ReadXml(XmlReader subtree)
		{
			base.ReadXml(subtree);
			
			string name = string.Empty;
			string value = string.Empty;
			
			try 
			{
				// MoveToContent positions the reader on the condition's root element so the Read
				// loop walks its children.
				subtree.MoveToContent();
				
				while (subtree.Read()) 
				{					
					if (subtree.NodeType == XmlNodeType.Element) 
					{						
						name = subtree.Name;
						
						// Moves to the element's text node; an empty element yields an empty
						// value, which Convert.ToInt32 rejects with an exception.
						subtree.Read();						
						value = subtree.Value;
						
						switch (name) 
						{
						case "minabsencetime":
							// Values are whole minutes, compared against AbsenceTimeInMinutes.
							minAbsenceTime = Convert.ToInt32(value);
                            break;
						case "maxabsencetime":
							maxAbsenceTime = Convert.ToInt32(value);
							break;
						default:
							// Unknown elements are logged and ignored, not treated as failure.
							Debug.LogFormat("Unknown parameter: {0} : {1}", name, value);
							break;
						}
					}
				}

				// Returns true once the subtree is exhausted, even when no known element was
				// present.
				return true;
			} 
			catch (Exception e)
			{
				// Fields parsed before the failing element keep their new values.
				Debug.LogError(e.Message);
			}
			return false;
		}
	}


/// <summary>
/// True only when the named building exists and reports itself customizable.
/// </summary>
public class ConditionBuildingCompliteAction : ScConditionBase {
		
		public string BuildingName;
		
		public override void Update(){
			Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName (BuildingName);
			if(building!=null){

				if(building.IsCustomizable())
				{
				_state = true;
				}
				else{
				_state = false;
				}
				
			}
			else{
				_state = false;
			}
		}
			
		 
		public override bool ReadXml(XmlReader subtree)
		{
			base.ReadXml(subtree);
			
			string name = string.Empty;
			string value = string.Empty;
			
			try 
			{
				subtree.MoveToContent();
				
				while (subtree.Read()) 
				{					
					if (subtree.NodeType == XmlNodeType.Element) 
					{						
						name = subtree.Name;
						
						subtree.Read();						
						value = subtree.Value;
						
						switch (name) 
						{
						// Must match the name that Locations.GetBuildingByName looks up.
						case "buildingname":
							BuildingName = value;
                            break;
						default:
							Debug.LogFormat("Unknown parameter: {0} : {1}", name, value);
							break;
						}
					}
				}
				
				return true;
			} 
			catch (Exception e)
			{
				Debug.LogError(e.Message);
			}
			return false;
		}
	}


	/// <summary>
	/// True when the named building exists and its current skin string equals the configured one.
	/// </summary>
	public class ConditionBuildingCurrentSkinAction : ScConditionBase 
	{	
		public string BuildingName;
		public string BuildingCurrentSkin;

		public override void Update()
		{
			Building building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName (BuildingName);
			if(building==null)
			{
				_state = false;
				return;
			}
			// Plain string equality, so case and spacing must match exactly.
			_state = building.CurrentSkin == BuildingCurrentSkin;
		}
		
		public override bool ReadXml(XmlReader subtree)
		{
			base.ReadXml(subtree);
			
			string name = string.Empty;
			string value = string.Empty;
			
			try 
			{
				subtree.MoveToContent();
				
				while (subtree.Read()) 
				{					
					if (subtree.NodeType == XmlNodeType.Element) 
					{						
						name = subtree.Name;
						
						subtree.Read();						
						value = subtree.Value;
						
						switch (name) 
						{
						case "buildingname":
							BuildingName = value;
							break;
						case "buildingcurrentskin" : 
							BuildingCurrentSkin = value;
							break;
						default:
							Debug.LogFormat("Unknown parameter: {0} : {1}", name, value);
							break;
						}
					}
				}
				
				return true;
			} 
			catch (Exception e)
			{
				Debug.LogError(e.Message);
			}
			return false;
		}
	}


    /// <summary>
    /// Compares the named quest's completion with isComplete; the condition holds when both agree.
    /// </summary>
    public class ConditionCompleteQuestAction : ScConditionBase
    {
        public string QuestName;
        public bool isComplete;

        public override void Update()
        {
            Quest quest = MonoSingleton<QuestSystem>.Instance.GetQuestByName(QuestName);

            // A missing quest makes the condition false whatever isComplete says.
            if (quest == null)
            {
                _state = false;
                return;
            }

            bool isQuestComplete = quest.Status == Quest.State.Complete;

            // The four branches reduce to isComplete == isQuestComplete: true/true and false/false
            // give true, and mixed pairs give false.
            if (isComplete && (isQuestComplete != false))
                _state = true;
            else
            if (isComplete && (!isQuestComplete))
                _state = false;
            else
            if (!isComplete && (isQuestComplete != false))
                _state = false;
            else
            if (!isComplete && (!isQuestComplete))
                _state = true;
        }

        public override bool ReadXml(XmlReader subtree)
        {
            base.ReadXml(subtree);

            string name = string.Empty;
            string value = string.Empty;

            try
            {
                subtree.MoveToContent();

                while (subtree.Read())
                {
                    if (subtree.NodeType == XmlNodeType.Element)
                    {
                        name = subtree.Name;

                        subtree.Read();
                        value = subtree.Value;

                        switch (name)
                        {
                            // The questid element supplies the name passed to GetQuestByName.
                            case "questid":
                                QuestName = value;
                                break;
                            case "iscomplete":
                                // Convert.ToBoolean accepts "true" or "false" in any case; "1" or
                                // "yes" throws and ends parsing.
                                isComplete = Convert.ToBoolean(value);
                                break;
                            default:
                                Debug.LogFormat("Unknown parameter: {0} : {1}", name, value);
                                break;
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return false;
        }
    }


	/// <summary>
	/// True when the quest system's current chapter ID equals ChapterName by ordinal,
	/// case-sensitive comparison; an unset name only matches an unset chapter.
	/// </summary>
	public class ConditionCurrentChapterAction : ScConditionBase {

		public string ChapterName;

		public override void Update(){
            _state = ChapterName == MonoSingleton<QuestSystem>.Instance.CurrentChaperId;
		}

		public override bool ReadXml(XmlReader subtree)
		{
			base.ReadXml(subtree);
			
			string name = string.Empty;
			string value = string.Empty;
			
			try 
			{
				subtree.MoveToContent();
				
				while (subtree.Read()) 
				{					
					if (subtree.NodeType == XmlNodeType.Element) 
					{						
						name = subtree.Name;
						
						subtree.Read();						
						value = subtree.Value;
						
						switch (name) 
						{
						case "chaptername":
							ChapterName = value;
							break;
						default:
							Debug.LogFormat("Unknown parameter: {0} : {1}", name, value);
							break;
						}
					}
				}
				
				return true;
			} 
			catch (Exception e)
			{
				Debug.LogError(e.Message);
			}
			return false;
		}
	}


    /// <summary>
    /// True once the losing streak reaches minValue; with the default of 0 it holds for any streak
    /// of 0 or more.
    /// </summary>
    public class ConditionLosingStreakAction : ScConditionBase
    {
        public int minValue;
        
        /// <summary>
        /// Recomputed on each Update, so the result follows the streak as it changes.
        /// </summary>
        public override void Update()
        {
            _state = MonoSingleton<GameController>.Instance.GetLosingStreakValue() >= minValue;
        }
        
        #region Overrides of ScConditionBase

        /// <summary>
        /// Reads the xml.
        /// </summary>
        /// <returns><c>true</c> if xml complete; otherwise, <c>false</c>.</returns>
        /// <param name="subtree">Subtree.</param>
        public override bool ReadXml(XmlReader subtree)
        {
            base.ReadXml(subtree);

            string name = string.Empty;
            string value = string.Empty;

            try
            {
                subtree.MoveToContent();

                while (subtree.Read())
                {
                    if (subtree.NodeType == XmlNodeType.Element)
                    {
                        name = subtree.Name;

                        subtree.Read();
                        value = subtree.Value;

                        switch (name)
                        {
                            case "minvalue":
                                // Convert.ToInt32 accepts an optional sign and surrounding
                                // whitespace; anything else aborts parsing.
                                minValue = Convert.ToInt32(value);
                                break;
                            default:
                                Debug.LogFormat("Unknown parameter: {0} : {1}", name, value);
                                break;
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return false;
        }

        #endregion //Overrides of ScConditionBase
    }
}
