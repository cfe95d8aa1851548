using UnityEngine;
using UnityEngine.UI;


[AddComponentMenu ("UI/ToJ Effects/Soft Shadow", 3)]
[RequireComponent (typeof(UnityEngine.UI.Text))]
public class SoftShadow : UnityEngine.UI.Shadow
{

    [SerializeField]
    private float m_BlurSpread = 1;

    [SerializeField]
    private bool m_OnlyInitialCharactersDropShadow = true;

    protected SoftShadow()
    {
    }

    public float blurSpread
    {
        get { return m_BlurSpread; }
        set 
        {
            m_BlurSpread = value;
            // Marking vertices dirty makes ModifyMesh run again with the new value.
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

    public bool onlyInitialCharactersDropShadow
    {
        get { return m_OnlyInitialCharactersDropShadow; }
        set 
        {
            m_OnlyInitialCharactersDropShadow = value;
            if (graphic != null)
                graphic.SetVerticesDirty();
        }
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        //get current vertices slated for use.
        var verts = new System.Collections.Generic.List<UIVertex>();
        vh.GetUIVertexStream(verts);

        // Taken before any shadow is added; the shadow vertex count later is shadowVerts.Count minus
        // this.
        int orgSize = verts.Count;

        //the following determines which characters get a shadow.

        Text text = GetComponent<Text>();
        
        System.Collections.Generic.List<UIVertex> shadowVerts;

        // With this on, only a copy of the last six vertices per visible character is shadowed, so
        // hidden characters get none and verts is left as it is.
        if (onlyInitialCharactersDropShadow)
            shadowVerts = verts.GetRange(orgSize - (text.cachedTextGenerator.characterCountVisible *6),
                                    (text.cachedTextGenerator.characterCountVisible *6)); // six vertices per visible character.

        else
            shadowVerts = verts;

        // Alpha is quartered, e.g. 0.8 becomes 0.2, because nine layers overlap.
        Color softColor = effectColor;


		//got to alter so that the alpha levels are not equal to the text alone.

		softColor.a /= 4;

        int start = 0;
        int end = shadowVerts.Count;
        
        //base shadow at the effect distance.
	   	ApplyShadowZeroAlloc(shadowVerts, softColor, start, shadowVerts.Count, effectDistance.x, effectDistance.y);



             // ApplyShadowZeroAlloc turns the given range into shadow and appends untouched
             // copies. Each pass offsets the copies left by the pass before it, giving nine shadow
             // layers with the text last.
             for (int x = -1; x <= 1; x+=1)
            {
                for (int y = -1; y <= 1; y+=1)
                {
                    if ((x == 0) && (y == 0))       //the center offset is already covered by the base shadow.
                        continue;

	                // The shadow just made stays in place; move on to the untouched copies that
	                // pass appended.
	                start = end;
	                end = shadowVerts.Count;
	                		                
                    //spread a copy around the base shadow by blurSpread in x and y.
                    ApplyShadowZeroAlloc(shadowVerts, softColor, start, shadowVerts.Count, effectDistance.x + (x*blurSpread), effectDistance.y + (y*blurSpread) );
                }
            }
        

        //we remove and re-add the text If we are just doing a drop shadow, as opposed to a full text effect.

        if (onlyInitialCharactersDropShadow)
        {
            // Drops the unshadowed copies of the visible glyphs and appends the whole original
            // stream, so each character draws once, on top of its shadows.
            shadowVerts.RemoveRange(shadowVerts.Count - (text.cachedTextGenerator.characterCountVisible * 6), (text.cachedTextGenerator.characterCountVisible * 6) );

            shadowVerts.AddRange(verts);
        }



		// Only the shadow vertices get a zero uv1; they come first in the list.
		if (text.material.shader == Shader.Find("Text Effects/Fancy Text"))
		    for (int i = 0; i < shadowVerts.Count - orgSize; i++)
		    {
			    UIVertex ve = shadowVerts[i];

			    ve.uv1 = new Vector2(0,0);

			    shadowVerts[i] = ve;
		    }





        vh.Clear();

        vh.AddUIVertexTriangleStream(shadowVerts);
    }
}
