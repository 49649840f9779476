/*
 * Spawns passer characters from a database loaded from asset bundles, each at a random free named
 * waypoint of its zone after a random delay, and respawns them once they are removed. Free point
 * names are pooled per zone in _spamPoints. _unavailablePoints maps a character name to the point
 * it took, and _outsideCharacters holds the live passers. When no passer is alive and no delayed
 * spawn is pending, Initialize rebuilds everything. PauseSystem suspends spawning while a quest
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using Passers;
using UnityEngine;
using UnityEngine.AI;

public class PassersController : MonoSingleton<PassersController>
{
    private PassersDataBase _passersDataBase;
    private Dictionary<string, CharacterSystem.BaseCharacter> _outsideCharacters = new Dictionary<string, CharacterSystem.BaseCharacter>();
    private Dictionary<WaypointsZone, List<string>> _spamPoints = new Dictionary<WaypointsZone, List<string>>();
    private Dictionary<string, string> _unavailablePoints = new Dictionary<string, string>();
    /// <summary>
    /// Counts delayed spawn calls that are scheduled but have not run yet. Together with
    /// _outsideCharacters.Count it tells when the system is idle.
    /// </summary>
    private int _invokeSpamChars = 0;
    private bool _questIsRunning = false;

    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }

    public void Initialize()
    {
        if (AssetBundlesLoader.Instance == null)
        {
            return;
        }
        _instance = CreateInstance();
        _questIsRunning = false;
        _outsideCharacters.Clear();
        _spamPoints.Clear();
        _unavailablePoints.Clear();


        if (_passersDataBase == null)
        {
            // The database is loaded only once. Later calls to Initialize reuse it.
            _passersDataBase = AssetBundlesLoader.Instance.GetBundleAssetByName<PassersDataBase>("settings", "PassersDataBase", true);
        }

        SpamCharacters();
    }

    private void SpamCharacters()
    {
        if (ResourceManager.GetGameSettings().activatePassSystem && _passersDataBase != null)
        {
            SpawnCharactersWithDelay();
        }
    }

    private void OnRemoveCharacter(CharacterSystem.BaseCharacter character)
    {
        character.OnRemoveCharacter -= OnRemoveCharacter;
        // The freed point goes back into the pool of the character's current movement zone, and
        // only if this character is recorded as holding one.
        if (_spamPoints.ContainsKey(character.MovementController.Zone) && _unavailablePoints.ContainsKey(character.characterName))
        {
            if (!_spamPoints[character.MovementController.Zone].Contains(_unavailablePoints[character.characterName]))
            {
                _spamPoints[character.MovementController.Zone].Add(_unavailablePoints[character.characterName]);
            }

            _unavailablePoints.Remove(character.characterName);
        }

        if (_outsideCharacters.ContainsKey(character.characterName))
        {
            _outsideCharacters.Remove(character.characterName);
        }

        // While a quest runs, removed passers are not replaced. PauseSystem(false) restarts the
        // system later if nothing is left.
        if (!_questIsRunning)
        {
            // For example, when the last passer is removed and no spawn is pending, the whole
            // system is rebuilt. Otherwise only this character is rescheduled.
            if (_outsideCharacters.Count < 1 && _invokeSpamChars == 0)
            {
                Initialize();
            }
            else
            {
                SpawnCharacterWithDelay(character.characterName);
            }
        }
    }

    private void SpawnCharacter(PassersData data)
    {
        // The counter is decremented before any early return, which balances the increment in
        // SpawnCharacterWithDelay.
        _invokeSpamChars--;

        // If the zone has no free point, this spawn is abandoned and not rescheduled.
        if (_questIsRunning || _spamPoints[data.zoneOfPoints].Count == 0)
        {
            return;
        }

        int randomIndex = Random.Range(0, _spamPoints[data.zoneOfPoints].Count);
        string positionName = _spamPoints[data.zoneOfPoints][randomIndex];
        // Points are pooled per zone across passers, so the chosen name may come from another
        // passer's collection. In that case FindIndex gives -1.
        data.spamPointIndex = data.spawnCollection.Collection.FindIndex(x => x.name == positionName);
        // The chosen point is removed from the free list so no other passer can spawn on it.
        _spamPoints[data.zoneOfPoints].RemoveAt(randomIndex);
        Vector3 randomPosition = PathfinderManager.Instance.ZonePathfinder(data.zoneOfPoints).GetNamedPoint(positionName);

        if (!_unavailablePoints.ContainsKey(data.characterName) && !_unavailablePoints.ContainsValue(positionName))
        {
            _unavailablePoints.Add(data.characterName, positionName);
        }

        CharacterSystem.BaseCharacter result = GameController.Instance.Characters.CreateCharacterInScene(data.characterName, randomPosition, Vector3.zero);

        if (result == null)
        {
            // If creation fails, the point is handed back, this character's claim on it is
            // dropped, and the spawn is retried after another delay.
            _spamPoints[data.zoneOfPoints].Add(positionName);
            if (_unavailablePoints.TryGetValue(data.characterName, out var takenPoint) && takenPoint == positionName)
            {
                _unavailablePoints.Remove(data.characterName);
            }
            SpawnCharacterWithDelay(data.characterName);
            return;
        }

        result.CharacterAI.isOutsideCharacter = true;
        result.OnRemoveCharacter += OnRemoveCharacter;
        result.CharacterAI.passerData = data;
        SetSpecificSettings(result);

        if (!_outsideCharacters.ContainsKey(result.characterName))
        {
            _outsideCharacters.Add(result.characterName, result);
        }
    }

    private void SpawnCharacterWithDelay(string characterName)
    {
        var passData = _passersDataBase.data.Collection.Find(x => x.characterName == characterName);

        // A character that is already alive is not scheduled again. Its delay comes from a random
        // entry of its delays list.
        if (!_outsideCharacters.ContainsKey(characterName))
        {
            _invokeSpamChars++;
            float delay = passData.delays[Random.Range(0, passData.delays.Count)].GetRandom();
            InvokeHelper.Invoke(() => { SpawnCharacter(passData); }, delay);
        }
    }

    private void SpawnCharactersWithDelay()
    {
        foreach (var passer in _passersDataBase.data.Collection)
        {
            // Passers that share a zone share one free-point list. The name check keeps each point
            // name in that list only once.
            if (!_spamPoints.ContainsKey(passer.zoneOfPoints))
            {
                _spamPoints.Add(passer.zoneOfPoints, new List<string>());
            }

            var spawnData = passer.spawnCollection;
            for (int i = 0; i < spawnData.Collection.Count; i++)
            {
                if (!_spamPoints[passer.zoneOfPoints].Contains(spawnData.Collection[i].name))
                {
                    _spamPoints[passer.zoneOfPoints].Add(spawnData.Collection[i].name);
                }
            }
        }

        foreach (var passer in _passersDataBase.data.Collection)
        {
            var passerName = passer.characterName;
            _invokeSpamChars++;
            // The counter is raised around the first call, and SpawnCharacterWithDelay raises it
            // again before this lambda lowers it. The count therefore never reaches zero between
            // scheduling and spawning.
            InvokeHelper.Invoke(() => { SpawnCharacterWithDelay(passerName); _invokeSpamChars--; }, _passersDataBase.delay.GetRandom());
        }
    }

    private void SetSpecificSettings(CharacterSystem.BaseCharacter character)
    {
        // The check uses the GameObject name, not characterName. The car gets one of five colours
        // at random.
        if (character.name == "BeetleCar")
        {
            List<Color> cols = new List<Color>() { Color.cyan, Color.green, Color.yellow, Color.white, Color.magenta };

            character.GetComponentInChildren<MeshRenderer>().material.color = cols[Random.Range(0, cols.Count)];
        }
    }

    public void PauseSystem(bool status)
    {
        _questIsRunning = status;
        // Resuming with no passer alive and nothing pending starts the system from scratch.
        if (!_questIsRunning && _outsideCharacters.Count < 1 && _invokeSpamChars == 0)
        {
            Initialize();
        }
    }
}
