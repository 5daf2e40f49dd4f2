/*
 * Singleton audio controller with one source for the soundtrack and one for effects. Muting
 * toggles both volumes between zero and their inspector maxima, and Play fires one-shot clips on
 * the effects source.
 */
using UnityEngine;

public class Sounds : MonoBehaviour
{
	private static Sounds instance;

	private bool muted;

	[SerializeField]
	protected AudioSource soundtrackSource;

	[SerializeField]
	protected AudioSource sfxSource;

	[SerializeField]
	protected AudioClip planetExplosion;
	[SerializeField]
	protected AudioClip dynamite;

	[SerializeField]
	private AudioClip[] explosions;

	[SerializeField]
	[Range (0.0f, 1.0f)]
	private float soundtrackMaxVolume = 0.7f;
	[SerializeField]
	[Range (0.0f, 1.0f)]
	private float sfxMaxVolume = 0.5f;

	public static Sounds Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		soundtrackSource.volume = soundtrackMaxVolume;
		sfxSource.volume = sfxMaxVolume;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void OnMutePressed()
	{
		if (muted)
		{
			muted = false;
			soundtrackSource.volume = soundtrackMaxVolume;
			sfxSource.volume = sfxMaxVolume;
			// The explosion plays after unmuting, so it is heard at the restored volume.
			Play (SfxSound.Explosion);
		}
		else
		{
			muted = true;
			// Muting works by volume, so sources that are playing keep running silently.
			soundtrackSource.volume = 0.0f;
			sfxSource.volume = 0.0f;
		}
	}

	public void Play(SfxSound sound)
	{
		switch (sound)
		{
		case SfxSound.Explosion:
			// Integer Random.Range excludes the upper bound, so one of the first three clips,
			// indices 0 to 2, is picked.
			sfxSource.PlayOneShot (explosions[UnityEngine.Random.Range (0, 3)]);
			break;
		case SfxSound.PlanetExplosion:
			sfxSource.PlayOneShot (planetExplosion);
			break;
		case SfxSound.Dynamite:
			sfxSource.PlayOneShot (dynamite);
			break;
		default:
			break;
		}
	}
}
