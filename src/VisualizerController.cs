using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;



public class VisualizerController : MonoBehaviour {
  
  public GameObject linePrefab; //prefab used for every line.



  public RhythmTool rhythmTool;
  public bool initialized;
  private int lastFrame;
  private List<Line> lines; // 이것은 분명 그들이 드로잉을하는 곳.
  Analysis low;
  Analysis mid;
  Analysis high;

  public List<AudioClip> audioClips;
  public int currentSong;
  


  // tracker lines.
  Line t1;
  Line t2;
  Line t3;



	void Start(){
    // Starts at -1 so the first NextSong lands on index 0.
    currentSong = -1; //1보다 작게  리셋.
    Application.runInBackground = true;

    rhythmTool = GetComponent<RhythmTool>();

    // NextSong is skipped when there are no clips, since it would index an empty list.
    if (audioClips.Count <= 0)
      Debug.LogWarning("no songs configured");
    else
      NextSong();

    // create the tracker lines.
    t1 = CreateLine(0, Color.red, 10);
    t2 = CreateLine(0, Color.red, 10);
    t3 = CreateLine(0, Color.red, 10);
  }

  void OnReadyToPlay(){
    rhythmTool.Play();
    low = rhythmTool.Low;
    mid = rhythmTool.Mid;
    high = rhythmTool.High;

		// start with a fresh list of lines for this song.
		lines = new List<Line>();       
		lastFrame = 0;
    initialized = true;
  }

  void OnEndOfSong(){
    NextSong();
  }

  /// <summary>
  /// Advances to the next song, wrapping around to the first one.
  /// </summary>
  void NextSong(){
    // Holds off UpdateLines until OnReadyToPlay reports the new song ready.
    initialized = false;
    ClearLines();
    
    currentSong ++;
    if (currentSong >= audioClips.Count)
      currentSong = 0;

    rhythmTool.NewSong(audioClips[currentSong]);
  }

  void Update(){
    if (Input.GetKeyDown(KeyCode.N)){
      NextSong();
      // Skips drawing because the new song is not ready yet.
      return;
    }
    if(Input.GetKey(KeyCode.Escape))
    {
		GPGSMgr.single.LogoutGPGS();
		Application.Quit();
    }

		
    if (!initialized)
      return;

    rhythmTool.DrawDebugLines();
    UpdateLines();
  }


  void UpdateLines(){
	    /////////
	    // 1 - add lines for onsets in the next 100 frames
	    // lines to the queue
	    for (int i = lastFrame + 1; i < rhythmTool.CurrentFrame + 100; i++){
	      if (i > rhythmTool.TotalFrames - 1)
	        break;
	        
	      // Onset strength sets the line's height and brightness.
	      if (low.GetOnset(i) > 0.3){
	        lines.Add(CreateLine(i, Color.blue, (float)low.GetOnset(i)));
	      }
	      if (mid.GetOnset(i) > 0.3){
	        lines.Add(CreateLine(i, Color.green, (float)mid.GetOnset(i) * 0.7f));
	      }
	      if (high.GetOnset(i) > 0.1){
	        lines.Add(CreateLine(i, Color.yellow, (float)high.GetOnset(i)));
	      }
	      lastFrame = i;
	    }
	    
	    
	    /////////
	    
	    // 2 - move the lines and drop the ones that have passed
	    // Update positions
	    List<Line> removeLines = new List<Line>();
	    foreach (Line line in lines){
	      Vector3 pos = new Vector3(0, -10, 0);
	      // x is 1 plus 0.2 per unit of smoothed magnitude from now up to the line's frame, so
	      // magnitudes 5 and 10 give 4. A share of the current frame is taken off as Interpolation
	      // grows.
	      float offset = 1;

	      // offset the horizontal position of the tracer based on frame position
	      // relative to current playing position.
	      for (int i = rhythmTool.CurrentFrame; i < line.Index; i++){
	        offset += low.magnitudeSmooth[i] * 0.2f;
	      }
	      // smooth the movement between frames.
	      offset -= low.magnitudeSmooth[rhythmTool.CurrentFrame] * 0.2f * rhythmTool.Interpolation;

	      pos.x += offset;

	      line.LineObject.transform.position = pos;

	      // Lines are collected here first, because removing from lines inside the foreach would
	      // throw.
	      if (rhythmTool.CurrentFrame >= line.Index){
	        removeLines.Add(line);
	      }
	    }
	    foreach (Line remove in removeLines){
	      lines.Remove(remove);
	      Destroy(remove.LineObject.GetComponent<MeshRenderer>().material);
	      Destroy(remove.LineObject);
	    }

	    // update tracker
	    Vector3 trackerPos = new Vector3(-5, -10, 0);
	    // t1 and t2 stay fixed at x -5 and -10. t3 sits right of -10 by five times BeatTimer, so
	    // 0.5 gives -7.5.
	    t1.LineObject.transform.position = trackerPos;

	    trackerPos -= Vector3.right * 5;
	    t2.LineObject.transform.position = trackerPos;

	    trackerPos += Vector3.right * (rhythmTool.BeatTimer() * 5);
	    t3.LineObject.transform.position = trackerPos;
  }

  /// <summary>
  /// Removes and destroys all lines.
  /// </summary>
  void ClearLines(){
    if (lines == null)
      return;

    // The lines are copied first so the list is not changed while it is enumerated.
    List<Line> removeLines = new List<Line>();
    foreach(Line line in lines){
      removeLines.Add(line);
    }

    foreach(Line remove in removeLines){
      lines.Remove(remove);
      Destroy(remove.LineObject.GetComponent<MeshRenderer>().material);
      Destroy(remove.LineObject);
    }
  }

  public Line CreateLine(int index, Color c, float s){
    // Parked at x 100 until UpdateLines positions it.
    GameObject obj = (GameObject)Instantiate(linePrefab, new Vector3(100, 0, 0), Quaternion.identity);
    obj.transform.localScale = new Vector3(0.5f, s, 0.5f);

    MeshRenderer ls = (MeshRenderer)obj.GetComponent("MeshRenderer");
    // Brightness follows s: s of 50 is halfway from black, and the trackers at 10 get a tenth.
    c = Color.Lerp(Color.black, c, s * 0.01f);
    ls.material.SetColor("_TintColor", c);

    Line line = new Line(obj, index);
    return line;
  }
}
