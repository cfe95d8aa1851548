using UnityEngine;

/// <summary>
/// Line - a container for a game object and the frame index it belongs to.
/// </summary>
public class Line {
  private GameObject lineObject;
  private int index; //frame index.

  /// <summary>
  /// Pairs a marker object with its frame; UpdateLines destroys it once playback reaches that
  /// frame.
  /// </summary>
  public Line(GameObject lineObject, int index){
    this.lineObject = lineObject;
    this.index = index;
  }

  public GameObject LineObject{
    get {return lineObject;}
    set {lineObject = value;}
  }

  public int Index{
    get {return index;}
    set {index = value;}
  }
}
