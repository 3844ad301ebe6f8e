using UnityEngine;

public class CharacterLightHandler : MonoBehaviour
{
	public ParticleSystem m_particleHurt;
	public ParticleSystem m_particleDeath;
	public Material m_matInDark;
	public Material m_matInLight;
	public float m_timeInLightBeforeDeath = 1.0f;

	/// <summary>
	/// The number of lights touching the character. It becomes dark only after every light has
	/// left.
	/// </summary>
	private int m_lightOnCharacterCount;
	private float m_lightTouchCounter = 0f;
	private CharacterMove m_charMove;
	private SkinnedMeshRenderer m_renderer;

	// Has the character died?
	private bool m_bIsDead;


	private void OnEnable()
	{
		Messenger.Listen(typeof(MessageCharacterInLight), InLightHandler);
		Messenger.Listen(typeof(MessageCharacterInDark), InDarkHandler);
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
	}
	
	private void OnDisable()
	{
		Messenger.Remove(typeof(MessageCharacterInLight), InLightHandler);
		Messenger.Remove(typeof(MessageCharacterInDark), InDarkHandler);
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
	}

	private void Start()
	{
		m_lightOnCharacterCount = 0;
		m_charMove = GetComponent<CharacterMove>();
		m_renderer = GetComponentInChildren<SkinnedMeshRenderer>();
		m_bIsDead = false;
	}

	private void Update()
	{
                // If the character is in the light and not dead...
		if (!m_bIsDead){

			// Death needs continuous light for longer than m_timeInLightBeforeDeath, which is 1 s
			// by default. Any frame with no light resets the timer.
			if (m_lightOnCharacterCount > 0)
			{
				// Burning particle effect start on first frame,...
				if (m_lightTouchCounter == 0f)
				{
					// The counter is 0 only before the first lit frame, because it grows right
					// after this.
					m_particleHurt.Play();
				}

				// ...continue accumulating time the character has been in lit area...
				m_lightTouchCounter += Time.deltaTime;

                                // ... if lit for over length of m_timeInLightBeforeDeath,...
				if (m_lightTouchCounter > m_timeInLightBeforeDeath) {
                                        // ...spawn death particle effect,...
					m_particleDeath.Play();

                                        // ...announce that character just died,...
					new MessageCharacterDies(gameObject);

                                        // ...set accumulated time back to 0,...
					m_lightTouchCounter = 0f;
                                        
                                        // ...and set state to dead.
					m_bIsDead = true;
				}

			}else{
                                // ...if there is no light, reset accumulated light time...
				m_lightTouchCounter = 0f;

                                // ...and stop burning if on.
				if (m_particleHurt.isPlaying)
				{
					m_particleHurt.Stop();
				}
			}
		}
	}

	public int LightOnCharCount
	{
		get {return m_lightOnCharacterCount;}
	}

	public bool IsHurtByLight
	{
		// True whenever lit time has built up. Animation and footsteps slow down on it. It drops
		// back on darkness or death.
		get {return m_lightTouchCounter > 0.0f;}
	}

	public float TouchCounter
	{
		get {return m_lightTouchCounter;}
	}

	public bool isDead
	{
		get{return m_bIsDead;}
	}

	public void InLightHandler(Message m)
	{
		MessageCharacterInLight charLight = (MessageCharacterInLight)m;
		if (charLight.characterObject == gameObject)
		{
			// The speed penalty and lit material are applied once, on the first light only.
			if (m_lightOnCharacterCount == 0)
			{
				CharInLight();
			}
			
			m_lightOnCharacterCount++;
		}
		
	}
	
	public void InDarkHandler(Message m)
	{
		MessageCharacterInDark charDark = (MessageCharacterInDark)m;
		if (charDark.characterObject == gameObject)
		{
			// Extra dark messages cannot push the count below zero.
			if (m_lightOnCharacterCount > 0)
			{
				m_lightOnCharacterCount--;
				
				if (m_lightOnCharacterCount == 0)
				{
					CharInDark();
				}
			}
		}
	}

	private void CharInLight()
	{
		m_charMove.ScaleMoveSpeedFromDefault(Settings.MOVE_SCALE_DOWN_PENALTY);
		m_renderer.material = m_matInLight;
	}

	private void CharInDark()
	{
		m_charMove.ResetMoveSpeed();
		m_renderer.material = m_matInDark;
	}


	private void OnLevelRestore(Message m)
	{
                // Reset to living state.
		m_bIsDead = false;

                // Reset on light counter to 0, and the speed and material to the dark's.
		m_lightOnCharacterCount = 0;
		// Speed and material are reset even if the character was already dark.
		CharInDark();

                // Stop all particle effects for burn or death.
		m_particleHurt.Stop();
		// Clear also removes particles already emitted, not only further emission.
		m_particleHurt.Clear();
		m_particleDeath.Stop();
		m_particleDeath.Clear();
	}
}
