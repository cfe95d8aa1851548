using UnityEngine;
using UnityEngine.UI;


[RequireComponent (typeof(LimitVisibleCharacters))]
[RequireComponent (typeof(UnityEngine.UI.Text))]

public class Typewriter : MonoBehaviour
{
	// time since typing started; one more letter shows every tenth of a second.
    private float _timer;

    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        _timer += Time.deltaTime; // keep counter going.

        //글자가 타입되는 속도 조절-this is for velocity of type written letters.

        if((int)(_timer*10) <= GetComponent<Text>().text.Length) // only do anything if still typing.
        {
            // At 2.35 seconds this shows 23 letters, because the cast drops the fraction.
            GetComponent<LimitVisibleCharacters>().visibleCharacterCount = (int)(_timer*10);
        }
        else
        {
            // Once the count passes the text length it restarts, so the text types out again.
            _timer = 0;
        }
    }
}
