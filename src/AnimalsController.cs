/*
 * Spawns animals from a database asset loaded from the "settings" bundle and keeps each of them
 * coming back. Initialize loads or resets the database and calls SpamAnimals. That visits each
 * entry whose condition holds and that is not yet running, and schedules one spawn per path, up to
 * the smaller of its path count and maxCountOnScene. Each spawn loads the prefab from the location
 * bundle, places it at the path start, configures its AI by animal type and subscribes
 * RemoveAnimalFromScene, so a destroyed animal schedules a replacement on the same path.
 * _spamFromQuest makes spawns immediate, and _isPaused stops them at every step.
 */
using System;
using System.Collections.Generic;
using CharacterSystem;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

using UnityEngine.SceneManagement;




public class AnimalsController : MonoSingleton<AnimalsController>
{
    #region PrivateFields

    /// <summary>
    /// Loaded once in Initialize; while it is null, SpamAnimals schedules nothing.
    /// </summary>
    AnimalsDataBase _animalsdataBase;

    /// <summary>
    /// Checked again when delayed callbacks fire, so pausing drops spawns that were already
    /// scheduled.
    /// </summary>
    bool _isPaused;

    /// <summary>
    /// When true, spawns skip their delays and birds get one fixed movement entry; Initialize and
    /// every removal callback set it back to false.
    /// </summary>
    bool _spamFromQuest;

    #endregion

    #region PrivateMethods

    /// <summary>
    /// Removal handler; clearing the quest flag makes the replacement use the normal random delay,
    /// and a hedgehog whose data condition no longer holds is not replaced.
    /// </summary>
    void RemoveAnimalFromScene(BaseAnimalAI animalAI)
    {
        _spamFromQuest = false;
        if(animalAI.animalType == AnimalType.Hedgehog && !animalAI.currentData.CheckCondition())
        {
            return;
        }
        SpawnAnimalWithDelay(animalAI.currentData, animalAI.currentAnimalWay);
    }

    /// <summary>
    /// Creates the loader singleton if none exists yet; a pause or a missing prefab skips this
    /// spawn without scheduling another.
    /// </summary>
    void SpawnAnimalInScene(AnimalData data, int currentAnimalWay)
    {
        if (_isPaused)
        {
            return;
        }

        GameObject animalPrefab;

        if (MonoSingleton<AssetBundlesLoader>.HasInstance)
        {
            animalPrefab =
                MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("location_2_3_4_5_6_7",
                    data.animalName);
        }
        else
        {
            animalPrefab =
                MonoSingleton<AssetBundlesLoader>.CreateInstance(true)
                    .GetBundleAssetByName<GameObject>("location_2_3_4_5_6_7",
                        data.animalName);
        }

        if (animalPrefab == null)
        {
            return;
        }

        InstantiateAnimalAndSet(animalPrefab, data, currentAnimalWay);
    }

    /// <summary>
    /// Storing currentData and currentAnimalWay on the AI is what lets the removal handler respawn
    /// the same entry on the same path.
    /// </summary>
    private void InstantiateAnimalAndSet(GameObject animalGo, AnimalData data, int currentAnimalWay)
    {
        var animal = Instantiate(animalGo);
        animal.name = data.animalName;
        var transform = animal.transform;
        var way = data.ways[currentAnimalWay];
        transform.position = way.startPoint;

        var ai = animal.GetComponentInChildren<BaseAnimalAI>();
        ai.currentData = data;

        switch (data.animalType)
        {
            case AnimalType.Bird:
                BirdMovement bird = animal.GetComponentInChildren<BirdMovement>();
                // AddRange appends to any waypoints the prefab already carries.
                bird.wayPoints.AddRange(data.ways[currentAnimalWay].wayPoints);

                BirdMovementAI _ai = (BirdMovementAI)ai;

                // Builds a weighted list by adding each movement type weight times, e.g. weights 3
                // and 1 give the first type a 3-in-4 chance per random pick.
                if (!_spamFromQuest)
                {
                    for (int i = 0; i < data.movementSettings.Count; i++)
                    {
                        var movementType = (int)data.movementSettings[i].type;
                        for (int j = 0; j < data.movementSettings[i].weight; j++)
                        {
                            _ai.BehaviourMotion.Add(movementType);
                        }
                    }
                }
                else
                {
                    // Quest spawns set x and z to 0.9 times the sum of start and first waypoint,
                    // e.g. start x 10 and waypoint x 20 give x 27; the list then holds only the
                    // value 3, so every random pick returns it.
                    Vector3 pos = animal.transform.position;
                    Vector3 firstWaypoint = bird.wayPoints[0].wayPoint;

                    float calculateFraction = 0.9f;
                    animal.transform.position = new Vector3((pos.x + firstWaypoint.x) * calculateFraction, pos.y,
                        (pos.z + firstWaypoint.z) * calculateFraction);
                    _ai.BehaviourMotion.Add(3);
                }

                break;
            case AnimalType.Hedgehog:
                WaypointsMovementAI hedgehogAI = (WaypointsMovementAI)ai;
                // Hedgehogs walk at speed 1 and bats at 5 along the same path data.
                hedgehogAI.SetCurrentSpeed(1f);
                hedgehogAI.SetWaypointsToMove(data.ways[currentAnimalWay].wayPoints);
                break;
            case AnimalType.Bat:
                WaypointsMovementAI batAI = (WaypointsMovementAI)ai;
                batAI.SetCurrentSpeed(5f);
                batAI.SetWaypointsToMove(data.ways[currentAnimalWay].wayPoints);
                break;
        }

        ai.animalName = data.animalName;
        ai.currentAnimalWay = currentAnimalWay;
        // The event is raised from BaseAnimalAI.OnDestroy, so destroying the animal by any route
        // schedules a replacement.
        ai.OnRemoveAnimal += RemoveAnimalFromScene;
        // Set right after Instantiate, before the AI's Start runs, so BirdMovementAI.Start reads
        // this value.
        ai.isAIRunning = data.activateAI;
    }

    /// <summary>
    /// спавним анимала в сцене с заданной задержкой
    /// </summary>
    void SpawnAnimalWithDelay(AnimalData animalData, int currentAnimalWay)
    {
        if (_isPaused)
        {
            return;
        }

        // Normal spawns wait a random time from the entry's own delay range.
        if (!_spamFromQuest)
        {
            InvokeHelper.Invoke(() => { SpawnAnimalInScene(animalData, currentAnimalWay); },
                animalData.delay.GetRandom());
        }
        else
        {
            SpawnAnimalInScene(animalData, currentAnimalWay);
        }
    }

    /// <summary>
    /// isRunning marks an entry whose spawns are scheduled, so repeated calls add none until
    /// Initialize clears it; e.g. 5 ways and maxCountOnScene 3 schedule paths 0, 1 and 2.
    /// </summary>
    void SpawnAnimalsWithDelay()
    {
        if (_isPaused)
        {
            return;
        }

        for (int animalIndex = 0; animalIndex < _animalsdataBase.animals.Length; animalIndex++)
        {
            var animalData = _animalsdataBase.animals[animalIndex];
            if (animalData.CheckCondition() && !animalData.isRunning)
            {
                animalData.isRunning = true;
                // Per-iteration copies are captured by the lambdas so each delayed callback keeps
                // its own entry and path index.
                int _i = 0;
                _i = animalIndex;
                var maximumOnScene = animalData.ways.Count > animalData.maxCountOnScene
                    ? animalData.maxCountOnScene
                    : animalData.ways.Count;
                for (int pathIndex = 0; pathIndex < maximumOnScene; pathIndex++)
                {
                    int _pathIndex = 0;
                    _pathIndex = pathIndex;
                    if (!_spamFromQuest)
                    {
                        // Two delays stack here: one from the database range, then the entry's own
                        // range inside SpawnAnimalWithDelay.
                        InvokeHelper.Invoke(() => { SpawnAnimalWithDelay(_animalsdataBase.animals[_i], _pathIndex); },
                            _animalsdataBase.delay.GetRandom());
                    }
                    else
                    {
                        SpawnAnimalInScene(_animalsdataBase.animals[_i], _pathIndex);
                    }
                }
            }
        }
    }

    #endregion

    
    protected override void Init()
    {
        base.Init();
        // Keeps the controller and its scheduled state alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }
    #region PublicMethods

    /// <summary>
    /// Запуск контроллера, стартует спавн анимала и обнуляет очередь бегунов
    /// </summary>
    public void Initialize()
    {
        _isPaused = false;
        _spamFromQuest = false;
        if (_animalsdataBase == null)
        {
            _animalsdataBase =
                MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<AnimalsDataBase>("settings",
                    "AnimalsDataBase");
        }
        else
        {
            foreach (var data in _animalsdataBase.animals)
            {
                // On repeat calls the flags are cleared so SpamAnimals schedules every entry
                // again.
                data.isRunning = false;
            }
        }
        SpamAnimals();
    }

    public void SpamAnimals(bool spamFromQuest = false)
    {
        _spamFromQuest = spamFromQuest;
        // Nothing is scheduled unless the game settings enable the animals system and the database
        // is loaded.
        if (ResourceManager.GetGameSettings().activateAnimalsSystem && _animalsdataBase != null)
        {
            SpawnAnimalsWithDelay();
        }
    }

    /// <summary>
    /// используется для отключения контроллера, остановки инвоков
    /// </summary>
    public void PauseSystem(bool status)
    {
        // Unpausing runs Initialize, which schedules spawns anew; pausing only sets the flag.
        _isPaused = status;
        if (!_isPaused)
        {
            Initialize();
        }
    }

    #endregion

}
