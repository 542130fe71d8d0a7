/*
 * Singleton audio player. Effects play on pooled extra AudioSources, with the pool's MaxSize set
 * to 3, and are skipped while sound is off. Music uses the object's own AudioSource and starts or
 * stops only when musicEnable changes. Awake sets instance, so callers need this object to have
 * woken first.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;
	public  AudioClip buttonClick;
	public AudioClip cueHit;
	public AudioClip gameStart;
	public AudioClip purchaseSuccessful;
	public AudioClip turnChange;
	public AudioClip ballsCollide;
	public AudioClip ballCollideBand;
	public AudioClip ballPot;
	public AudioClip useBooster;
	public AudioClip backgroundMusic;
	
	private AudioSource musicAudioSource;
	private bool _soundEnable = false;
	private bool _musicEnable = false;
	
	private ObjectPool<AudioSource> audioSourcePool;
	
    public bool soundEnable
    {
        get { return _soundEnable; }
        set { _soundEnable = value; }
    }
    
	public bool musicEnable
    {
        get { return _musicEnable; }
        set 
        {
        	// Setting the current value again does nothing, so re-enabling music that is already
        	// on does not restart the track.
        	if (!_musicEnable && value)
        	{
        		musicAudioSource.Play();
        	}
        	else if (_musicEnable && !value)
        	{
				musicAudioSource.Stop();        		
        	}
        	
        	_musicEnable = value; 
        }
    }

	void Awake()
	{
		instance = this;
		musicAudioSource = gameObject.GetComponent<AudioSource>();
		

		// New sources are added as components on this object, and a source counts as free once it
		// has stopped playing.
		audioSourcePool = new ObjectPool<AudioSource>(() => gameObject.AddComponent<AudioSource>(), 
														(item) => !item.isPlaying);
		audioSourcePool.MaxSize = 3;
	}
	
	public void play(AudioClip clip, float volume = 1)
	{
		if (soundEnable)
		{
			var audioSource = audioSourcePool.get();
	
			// When the pool returns no source, the sound is dropped.
			if (audioSource)
			{
				audioSource.playOnAwake = false;
				audioSource.clip = clip;
				audioSource.volume = volume;
			
				audioSource.Play();
			}
		}
	}
	
	public void playbuttonClick()
	{
		play(buttonClick);
	}
	
	public void playcueHit()
	{
		play(cueHit);
	}
	
	public void playgameStart()
	{
		play(gameStart);
	}
	
	public void playpurchaseSuccessful()
	{
		play(purchaseSuccessful);
	}
	
	public void playturnChange()
	{
		play(turnChange);
	}
	
	public void playballsCollide(float volume = 1)
	{
		play(ballsCollide, volume);
	}
	
	public void playballCollideBand(float volume = 1)
	{
		play(ballCollideBand, volume);
	}
	
	public void playballPot()
	{
		play(ballPot);
	}

	public void playuseBooster()
	{
		play(useBooster);
	}	
}
