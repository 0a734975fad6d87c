using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Audio_Mgt : MonoBehaviour {
	[HideInInspector]public static Audio_Mgt instance;

	public AudioSource BGM_Source;
	public AudioSource SFX_Source;
	[Header("Object Reference")]
	public List<AudioClip> Clip_Database = new List<AudioClip>();
	Coroutine Fader;

	void Awake(){
		// Removes empty slots so the Find lambdas below can read C.name without a null entry.
		Clip_Database.RemoveAll(C => C == null);

		// The first instance survives scene loads. Any later copy destroys itself so only one BGM
		// source plays.
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		}

	public void PlayBGM(string BGM_Name){
		// Stops a running fade, which would otherwise keep lowering the volume of the new clip, and
		// brings the volume back.
		if(Fader != null){StopCoroutine(Fader); Fader = null; BGM_Source.volume = 0.7f;}
		// If the requested track is already playing, it keeps playing instead of restarting.
		if(BGM_Source.clip == null || BGM_Source.clip.name != BGM_Name || !BGM_Source.isPlaying){
			BGM_Source.clip = Clip_Database.Find(C => C.name == BGM_Name);
			BGM_Source.volume = 0.7f;
			BGM_Source.Play();
		}
	}

	public void ForcePlayBgm(string BGM_Name){
		BGM_Source.clip = Clip_Database.Find(C => C.name == BGM_Name);
		BGM_Source.volume = 0.7f;
		BGM_Source.Play();
	}
	
	public void StopBGM(){
		Fader = StartCoroutine(FadeOutBGM());
	}

	IEnumerator FadeOutBGM(){
		// Lowers volume by frame time, about one unit per second, so a fade from 0.7 lasts roughly
		// 0.7 s.
		while(BGM_Source.volume > 0){
			BGM_Source.volume -= Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		BGM_Source.Stop();
	}

	public void PlaySFX(string SFX_Name){
		SFX_Source.PlayOneShot(Clip_Database.Find(C => C.name == SFX_Name));
	}
}
