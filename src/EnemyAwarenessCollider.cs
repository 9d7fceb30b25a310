/*
 * Takes as target any object tagged PlayerBody that enters this trigger, and drops it when that
 * same object leaves, unless m_neverLoseTarget is set. The RESET and LOSE_TARGET messages clear
 * the target regardless of that flag.
 */
using UnityEngine;

public class EnemyAwarenessCollider : EnemyAwareness
{
	public AudioClip[] warningSounds;
	public AudioClip[] tauntSounds;

    public bool m_neverLoseTarget;

	public float tauntProbability = 0.6f;
	public float tauntWaitDuration = 1.0f;

    void Awake()
    {
        Messenger.AddListener("RESET", OnReset);
        Messenger.AddListener("LOSE_TARGET", LoseTarget);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener("RESET", OnReset);
        Messenger.RemoveListener("LOSE_TARGET", LoseTarget);
    }

    /// <summary>
    /// The warning plays only on first acquisition, when there is no current target. Every entry
    /// schedules a taunt after tauntWaitDuration.
    /// </summary>
    void OnTriggerEnter2D(Collider2D _other)
    {
        GameObject other = _other.gameObject;
        if(other.CompareTag("PlayerBody"))
        {
			int rand = Random.Range(0, warningSounds.Length);
			if (warningSounds.Length > 0 && (GetTarget() == null))
				AudioManager.PlayBlockedOneShot(warningSounds[rand], AudioManager.Channel.EnemyVO);

            SetTarget(other);
            
			Invoke("PlayTaunt", tauntWaitDuration);
        }
    }

    /// <summary>
    /// Only the object currently targeted clears the target on exit; another PlayerBody leaving
    /// changes nothing.
    /// </summary>
    void OnTriggerExit2D(Collider2D _other)
    {
        GameObject other = _other.gameObject;
        if(other.CompareTag("PlayerBody"))
        {
            GameObject target = GetTarget();
            if(target == other)
            {
                if (!m_neverLoseTarget)
                    SetTarget(null);
            }
        }
    }

    void OnReset()
    {
        SetTarget(null);
    }

	/// <summary>
	/// A taunt plays with probability tauntProbability, and only if a target is still held when the
	/// delay ends.
	/// </summary>
	void PlayTaunt()
	{
		if (Random.Range(0f, 1f) < tauntProbability)
		{
			int rand = Random.Range(0, tauntSounds.Length);
			if (tauntSounds.Length > 0 && (GetTarget() != null))
				AudioManager.PlayBlockedOneShot(tauntSounds[rand], AudioManager.Channel.EnemyVO);
		}
	}

    private void LoseTarget()
    {
        SetTarget(null);
    }
}
