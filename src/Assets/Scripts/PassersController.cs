/*
 * TurnSpawnOn starts one coroutine. Every spawnInterval seconds it drops passers no longer in the
 * scene and spawns one more while fewer than maxPassers remain. _spawned holds the instance names
 * of the tracked passers. RemoveSpawnFully stops the loop and removes them all from the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Spawns passers-by on the farm while the farm scene is shown; they live as characters of GameController.
public class PassersController : MonoSingleton<PassersController>
{
    private const string INSTANCE_POSTFIX = "_passer";

    private readonly List<string> _spawned = new List<string>();
    private Passers _settings;
    private Coroutine _spawning;

    protected override void Init()
    {
        base.Init();
        _settings = ResourceManager.GetResource<Passers>("Passers");
    }

    public void TurnSpawnOn()
    {
        if (_spawning == null && _settings != null)
        {
            // The _spawning check keeps a second call from starting a second loop; without
            // settings nothing spawns.
            _spawning = StartCoroutine(SpawnRoutine());
        }
    }

    public void RemoveSpawnFully()
    {
        if (_spawning != null)
        {
            StopCoroutine(_spawning);
            // Cleared so that TurnSpawnOn can start the loop again later.
            _spawning = null;
        }
        foreach (var instanceName in _spawned)
        {
            GameController.Instance.RemoveCharacterFromScene(instanceName);
        }
        _spawned.Clear();
    }

    private IEnumerator SpawnRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(_settings.spawnInterval);
            // Passers removed from the scene by other code free their slot and their name here.
            _spawned.RemoveAll(x => GameController.Instance.GetCharacterByName(x) == null);
            if (_spawned.Count < _settings.maxPassers)
            {
                Spawn();
            }
        }
    }

    private void Spawn()
    {
        // Instance names are the character name plus "_passer", so each character walks at most
        // once at a time.
        var free = _settings.passers.FindAll(x => !_spawned.Contains(x.characterName + INSTANCE_POSTFIX));
        var pathfinder = PathfinderManager.Instance != null ? PathfinderManager.Instance.ZonePathfinder(PathfinderManager.WaypointsZone.Default) : null;
        if (free.Count == 0 || _settings.spawnPoints.Count == 0 || pathfinder == null)
        {
            return;
        }
        var data = free[Random.Range(0, free.Count)];
        var position = pathfinder.GetNamedPoint(_settings.spawnPoints[Random.Range(0, _settings.spawnPoints.Count)]);
        CharacterSystem.BaseCharacter character;
        var instanceName = data.characterName + INSTANCE_POSTFIX;
        GameController.Instance.CreateInstanceCharacterInScene(data.characterName, data.characterName, instanceName, position, Vector3.zero, out character);
        // Only a character with an AI is tracked and given its passer data and default actions.
        if (character != null && character.CharacterAI != null)
        {
            _spawned.Add(instanceName);
            character.CharacterAI.passerData = data;
            character.CharacterAI.LoadDefaultActions();
        }
    }
}
