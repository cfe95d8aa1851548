using UnityEngine;
using System.Linq;


public class DataController : MonoBehaviour {
	public RhythmTool rhythmTool; //obj -스크립트 레퍼런스.
	public AudioClip audioClip; //audioClip
	Analysis low;

	void Start(){
		
		rhythmTool = GetComponent<RhythmTool>();

		// Play waits for OnReadyToPlay and does not follow NewSong directly.
		rhythmTool.NewSong (audioClip); //a way to add a new song from  RhythmTool .
	}

	void OnReadyToPlay()
	{
		rhythmTool.Play();
	}

	void Update(){
		
		int frame = rhythmTool.CurrentFrame; //별도의 입력장치가 없이 우리는 지속적으로 update() 메소드에 데이터를 체크합니다..
		
	}
}
