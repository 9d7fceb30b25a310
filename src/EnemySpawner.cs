/*
 * Spawns enemies from a prefab while the player is inside this trigger and the no-spawn collider
 * sees nothing. It works through four states in turn: waiting for the trigger, counting down the
 * spawn delay, waiting for the spawned enemy to die, and cooling down. It stops at m_MaxSpawnEver
 * spawns in total. A RESET message destroys every spawned enemy and starts over.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour
{
    enum InternalState
    {
        TriggerCheck,       // Waiting to get activated
        SpawnCountdown,     // Waiting to spawn delay time
        LiveSpawn,          // Waiting for at least one live enemy
        Cooldown,           // Waiting to respawn
    }

    [SerializeField] GameObject m_EnemyPrefab;
    [SerializeField] float m_DelayTime = 1.0f;
    [SerializeField] int m_MaxSimultaneousSpawn = 1;
    [SerializeField] int m_MaxSpawnEver = 1;
    [SerializeField] float m_CooldownTime = 1.0f;
    [SerializeField] EnemyAwarenessCollider m_NoSpawnCollider;

    InternalState m_State;

    int m_TotalSpawnCount;
    List<GameObject> m_SpawnedEnemyList = new List<GameObject>();
    float m_Timer;
    bool m_PlayerDetected;
    public AudioClip AlternateFallingSound;

    void Awake()
    {
        // OnReset runs before the listener is added, so the spawner starts in TriggerCheck with
        // empty counts.
        OnReset();
        Messenger.AddListener("RESET", OnReset);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("RESET", OnReset);
    }

    void Start()
    {
        // This overrides the serialized value, so at most one enemy can be alive at a time.
        m_MaxSimultaneousSpawn = 1; // no other number allowed for pulse monsters
    }

    void SetState(InternalState _state)
    {
        m_State = _state;
        switch (m_State)
        {
            case InternalState.TriggerCheck:
                break;

            case InternalState.SpawnCountdown:
                m_Timer = m_DelayTime;
                break;

            case InternalState.LiveSpawn:
                break;

            case InternalState.Cooldown:
                m_Timer = m_CooldownTime;
                break;
        }
    }
    void Update()
    {
        float dt = Time.deltaTime;

        // Check to abort 
        if (m_State != InternalState.TriggerCheck)
        {
            if (!ShouldSpawn())
            {
                SetState(InternalState.TriggerCheck);
            }
        }

        switch (m_State)
        {
            case InternalState.TriggerCheck:
                if (ShouldSpawn() && CheckLimit())
                {
                    SetState(InternalState.SpawnCountdown);
                }
                break;

            case InternalState.SpawnCountdown:
                m_Timer -= dt;
                if (m_Timer <= 0.0f)
                {
                    Spawn();
                    SetState(InternalState.LiveSpawn);
                }
                break;

            case InternalState.LiveSpawn:
                // Wait until all enemies are gone
                if (CheckLimit())
                {
                    SetState(InternalState.Cooldown);
                }
                break;

            case InternalState.Cooldown:
                m_Timer -= dt;
                if (m_Timer <= 0.0f)
                {
                    SetState(InternalState.TriggerCheck);
                }
                break;
        }
    }

    bool ShouldSpawn()
    {
        if (m_NoSpawnCollider != null)
        {
            if (m_NoSpawnCollider.GetTarget() != null)
            {
                return false;
            }
        }
        // The no-spawn collider has priority: while it has a target, nothing spawns even with the
        // player inside.
        return m_PlayerDetected;
    }

    bool CheckLimit()
    {
        // Is limit exceeded
        if (m_TotalSpawnCount >= m_MaxSpawnEver)
        {
            return false;
        }

        // Is there room to spawn
        if (CountLiveSpawns() >= m_MaxSimultaneousSpawn)
        {
            return false;
        }

        return true;
    }

    void Spawn()
    {
        GameObject enemy = (GameObject)Instantiate(m_EnemyPrefab, this.transform.position, Quaternion.identity);

        if (AlternateFallingSound != null) {
            EnemyBrain enemyBrain = enemy.GetComponentInChildren<EnemyBrain>();
            // The replacement sound assumes the prefab has an EnemyBrain in its children.
            enemyBrain.fallingSounds = new AudioClip[] { AlternateFallingSound };
        }
        
        m_SpawnedEnemyList.Add(enemy);
        m_TotalSpawnCount++;
    }

    /// <summary>
    /// An enemy counts as live until its brain reports dying, so a dying enemy already frees its
    /// slot.
    /// </summary>
    float CountLiveSpawns()
    {
        int result = 0;
        foreach (var spawn in m_SpawnedEnemyList)
        {
            EnemyBrain brain = spawn.GetComponentInChildren<EnemyBrain>();
            if (!brain.IsDying())
            {
                result++;
            }
        }
        return result;
    }

    void OnReset()
    {
        m_PlayerDetected = false;
        foreach (var spawn in m_SpawnedEnemyList)
        {
            // Every enemy this spawner ever created is destroyed, including dead ones, and the
            // total count is reset, so spawning can start over.
            Destroy(spawn);
        }
        m_SpawnedEnemyList.Clear();
        m_TotalSpawnCount = 0;
        SetState(InternalState.TriggerCheck);
    }

    void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.gameObject.CompareTag("Player"))
        {
            m_PlayerDetected = true;
        }
    }

    void OnTriggerExit2D(Collider2D _other)
    {
        if (_other.gameObject.CompareTag("Player"))
        {
            m_PlayerDetected = false;
        }
    }
}
