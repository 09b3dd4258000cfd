/*
 * Keeps one persistent music player alive across scene loads and plays or stops clips from the
 * music resources folder; Instance exposes whichever component registered first in Awake.
 */
using UnityEngine;


public class AudioManager : MonoBehaviour {

	public AudioSource adSource;


	private static AudioManager inc = null;
	public static AudioManager Instance
	{
		get
		{
			return inc;
		}
	}

	AudioClip ac;
	string curMusicName = string.Empty;
	void Awake()
	{
		if(inc != null && inc!=this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			inc = this;
		}
		
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void Play(string fileName)
	{
		// A request for the track already playing is ignored, so repeated calls don't restart it.
		if(!fileName.Equals(curMusicName))
		{
			ac = (AudioClip)Resources.Load("music/"+fileName , typeof(AudioClip));
			adSource.clip = ac;
            adSource.Play();
			curMusicName = fileName;
		}
	}

	public void stop()
	{
		adSource.Stop();
		// Clearing the name lets a later Play with the same track load and start it again.
		curMusicName = string.Empty;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
