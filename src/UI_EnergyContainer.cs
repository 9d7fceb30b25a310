using UnityEngine;

public class UI_EnergyContainer : MonoBehaviour 
{
	public UIStarContainer m_starContainer;		// Container of the stars.

	private float m_lastTimeTick;
	private float m_timeInState;
	
	private int	m_collectedArtron;				// Collects artron.
	private int m_artronInLevel;				// Artron in the entire level.
	
	private float m_currentArtronDisplayed;		// Number of artron currently displayed.
	public UILabel m_artronLabel;				// Artron text element.
	public UILabel m_availableArtronLabel;		// Artron still available.
	public float m_animationTime;
	
	private bool m_needsAnimation;

	private int m_lastCountDisplay;

	private int m_animationStep;				// Meant to handle the three stars acquiration.


	public AudioClip energyCountSound;

	// Use this for initialization
	void Start () {
		Messenger.AddListener(UIMessages.UI_SHOW_LEVELCOMPLETESCREEN, Initialise);
	}

	void OnDestroy() {
		Messenger.RemoveListener(UIMessages.UI_SHOW_LEVELCOMPLETESCREEN, Initialise);
	}

	// Initialise value of the container.
	void Initialise() {
		m_artronInLevel = FindObjectOfType<Dalek_CollectibleCounter>().totalArtron;
		m_collectedArtron = FindObjectOfType<Dalek_CollectibleCounter>().collected;
		// totalArtron is raised to the collected count, so LEFT OVER cannot go negative.
		if (m_artronInLevel < m_collectedArtron) m_artronInLevel = m_collectedArtron;
		m_availableArtronLabel.text = "LEFT OVER: "+m_artronInLevel;
					
		m_animationStep		= 0;	
		// Real time is used because the game may be paused while this screen is shown.
		m_lastTimeTick		= Time.realtimeSinceStartup;
		m_currentArtronDisplayed = 0f;

		m_needsAnimation = true;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!m_needsAnimation) {
			return;
		}

		// Calculate timing
		float deltaTime = Time.realtimeSinceStartup - m_lastTimeTick;
		m_lastTimeTick = Time.realtimeSinceStartup;

		// Calculate how much artron needs to be added.
		float artronStep = (m_artronInLevel * deltaTime) / m_animationTime;
		m_currentArtronDisplayed += artronStep;
		// Clamp it.
		m_currentArtronDisplayed = Mathf.Clamp( m_currentArtronDisplayed, 0, m_collectedArtron );
		
		// Do animations for the star tweening depending on animation step.
		if( 	(m_currentArtronDisplayed >= m_artronInLevel * 0.33 && m_animationStep == 0 )
		      ||	(m_currentArtronDisplayed >= m_artronInLevel * 0.66 && m_animationStep == 1)
		      || 	(m_currentArtronDisplayed >= m_artronInLevel && m_animationStep == 2)) {
			
			m_artronLabel.GetComponent<TweenScale>().enabled = true;
			m_artronLabel.GetComponent<TweenScale>().ResetToBeginning();
			m_starContainer.IncreaseValue(0.5f, true);
			
			m_animationStep++;
		}
		
		// Animation is done.
		if( m_currentArtronDisplayed >= m_collectedArtron ) {
			// This broadcast starts the medal and puzzle animations.
			m_needsAnimation = false;
			
			// Let the rest of the game know that the animation has completed.
			Messenger.Broadcast(UIMessages.UI_COLLECTED_FINISHED_ANIMATING);
		}
		
		// Set Artron label.
		// The sound plays only when the shown whole number goes up, not on every frame.
		int artronText = (int)m_currentArtronDisplayed;
		if (artronText > m_lastCountDisplay)
		{
			AudioManager.PlayImmediateOneShot(energyCountSound, AudioManager.Channel.Enemy);
		}
		m_artronLabel.text = "" + artronText;
		m_availableArtronLabel.text = "LEFT OVER: "+(m_artronInLevel-artronText);
		m_lastCountDisplay = artronText;
	}
}
