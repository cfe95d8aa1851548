/*
 * Loads the clip into this object's RhythmTool on Start, plays it in OnReadyToPlay, and draws
 * debug lines every frame.
 */
using UnityEngine;

public class BasicController : MonoBehaviour {
  


  public RhythmTool rhythmTool;
  public AudioClip audioClip;

  void Start(){
    rhythmTool = GetComponent<RhythmTool>();
    rhythmTool.NewSong(audioClip);
  }


  void OnReadyToPlay(){
    rhythmTool.Play();
  }

  void Update(){
    rhythmTool.DrawDebugLines();
  }
}
