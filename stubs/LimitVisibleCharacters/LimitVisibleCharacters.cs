// Stand-in for the LimitVisibleCharacters text effect: it holds how many characters of the Text on
// its object are to show (a negative count shows all); nothing is drawn.
using UnityEngine;

public class LimitVisibleCharacters : MonoBehaviour
{
	public int visibleCharacterCount = -1;
}
