/*
 * After the collected-count animation finishes, animates as many medals as the game data says were
 * earned. A state machine in Update waits a delay, grows one medal from small to big width, holds
 * it, shrinks all medals back and moves on to the next. It is timed with realtimeSinceStartup, and
 * the row is recentred from the current tween widths on every animation or transition frame.
 */
using UnityEngine;

public class UI_MedalContainer : MonoBehaviour {


	public UIStarContainer m_starContainer;
	public UISprite[] m_medals;

	public int m_smallWidth;
	public int m_bigWidth;
	public int m_medalSpacing;
	
	public int m_wantedMedal;
	private int m_currentMedal;

	private enum e_MedalState {
		none,
		delay,
		animation,
		showing,
		transition,
		done
	}
	/// <summary>
	/// Stays none until StartAnimating runs with at least one medal, so Update changes nothing
	/// before then.
	/// </summary>
	e_MedalState m_currentState;

	private float m_timeInState;
	private float m_lastTimeTick;

	public float m_animationTime = 1f;
	public float m_transitionTime = 1f;
	public float m_showingTime = 1f;

	public AudioClip medalSound;
	public float m_delay;

	public AnimationCurve m_animation;

	// Use this for initialization
	void Start () {
		
		// Setup medal Tweens.
		for( int i = 0; i < 3; i++ ) {
			// Indices 0 to 2 require at least three entries in m_medals. Each medal gets a
			// disabled width tween from small to big, which SelectMedal starts later.
			m_medals[i].width = m_smallWidth;
			m_medals[i].gameObject.AddComponent<TweenWidth>();
			m_medals[i].gameObject.GetComponent<TweenWidth>().duration = m_animationTime;
			m_medals[i].gameObject.GetComponent<TweenWidth>().enabled = false;
			m_medals[i].gameObject.GetComponent<TweenWidth>().from = m_smallWidth;
			m_medals[i].gameObject.GetComponent<TweenWidth>().to = m_bigWidth;
			m_medals[i].gameObject.GetComponent<TweenWidth>().animationCurve = m_animation;
		}
		
		UpdateMedalPositions();
		
		m_lastTimeTick		= Time.realtimeSinceStartup;
		
		// Set the state to none and listen for the OnUI ready;
		m_currentState 		= e_MedalState.none;
		Messenger.AddListener(UIMessages.UI_COLLECTED_FINISHED_ANIMATING, StartAnimating);
	}

	void StartAnimating() {
		m_wantedMedal = PRIROZA.GC_Data.lastMedalObtained;

		m_timeInState = 0f;
		// Switch state to delay.
		if( m_wantedMedal > 0 ) {
			m_currentState = e_MedalState.delay;
		}
	}

	void OnDestroy() {
		Messenger.RemoveListener(UIMessages.UI_COLLECTED_FINISHED_ANIMATING, StartAnimating);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Calculate timing
		float deltaTime = Time.realtimeSinceStartup - m_lastTimeTick;
		m_lastTimeTick = Time.realtimeSinceStartup;
		
		m_timeInState += deltaTime;
		
		// Basic state machine for animation.
		switch(m_currentState) {
			// Animating
		case e_MedalState.animation:
			if( m_timeInState > m_animationTime ) {
				m_currentState = e_MedalState.showing;
				// Each fully grown medal adds half a star to the star container.
				m_starContainer.IncreaseValue(0.5f, true);
				m_timeInState = 0f;
			}
			UpdateMedalPositions();
			break;
			// Transition between medals
		case e_MedalState.transition:
			if(m_timeInState > m_transitionTime) {
				SelectMedal(m_currentMedal);
				m_currentState = e_MedalState.animation;
				m_timeInState = 0f;
			}
			UpdateMedalPositions();
			break;
			// Showing the medal
		case e_MedalState.showing:
			// Example with m_wantedMedal 2: delay, transition, medal 0 grows and holds, count
			// becomes 1, transition, medal 1 grows and holds. The count then becomes 2 and
			// matches, so the state is done.
			if(m_timeInState > m_showingTime ) {
				m_currentMedal++;
				if( m_currentMedal == m_wantedMedal) {
					m_currentState = e_MedalState.done;
				} 
				else {
					UnSelectAll();
					m_currentState = e_MedalState.transition;
				}
				
				m_timeInState = 0f;
			}
			break;
			// initial delay.
		case e_MedalState.delay:
			if( m_timeInState > m_delay ) {
				m_currentState = e_MedalState.transition;
				m_timeInState = 0f;
			}
			
			break;
			// Done
		case e_MedalState.done:
			break;
		}
	}
	
	// Move medals on X axis
	private void UpdateMedalPositions() {

		// Calculate the width of the medals and the number gap different between it and the width of the container.
		float finalWidth = (m_medals.Length-1) * (m_medalSpacing);
		for(int i = 0; i < 3; i++) {
			finalWidth += m_medals[i].width;
		}
		float freeSpace = (GetComponent<UIWidget>().width - finalWidth)/2;
		
		// For each medal, set their position depending on their width.
		float pos = freeSpace;
		
		for( int i = 0; i < 3; i++ ) {
			// Example: a container 200 wide, tween widths 40 and spacing 10 leave 30 free on each
			// side. The medals are then placed at -100 + 30 + 20 = -50, then 0 and 50.
			m_medals[i].transform.localPosition = new Vector2((GetComponent<UIWidget>().width/-2) + pos + m_medals[i].gameObject.GetComponent<TweenWidth>().value/2,0);
			pos += m_medals[i].gameObject.GetComponent<TweenWidth>().value + m_medalSpacing;
		}
	}
	
	private void SelectMedal( int medalIndex ) {

		Debug.Log("Select medal : "+medalIndex);
		for( int i = 0; i < 3; i++ ) {
			if( i == medalIndex ) {
				m_medals[i].gameObject.GetComponent<TweenWidth>().enabled = true;
				m_medals[i].gameObject.GetComponent<TweenWidth>().PlayForward();
				AudioManager.PlayOneShot(medalSound);
			}
		}
		
	}
	
	/// <summary>
	/// Reversing every tween shrinks the medal that was shown back to small width before the next
	/// one is selected.
	/// </summary>
	private void UnSelectAll() {
		for( int i = 0; i < 3; i++ ) {
			m_medals[i].gameObject.GetComponent<TweenWidth>().enabled = true;
			m_medals[i].gameObject.GetComponent<TweenWidth>().PlayReverse();
		}
	}
}
