using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[AddComponentMenu("UI/ToJ Effects/ToJ Outline", 15)]
public class ToJOutline : UnityEngine.UI.Shadow
{
    protected ToJOutline()
    {
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        var verts = new System.Collections.Generic.List<UIVertex>();
        vh.GetUIVertexStream(verts);

		int orgSize = verts.Count;
		int orgSize5x = verts.Count * 5; // capacity needed for the text plus four outline copies.
        int start, end;
        

        //we prep here, after we insure that the capacity will suffice, so that we can forgo allocation/boxing.
        if (verts.Capacity < orgSize5x)
        	verts.Capacity = orgSize5x;
        
		start = 0;
		end = verts.Count;
        // Each call shadows the untouched copies appended by the call before it, giving four
        // diagonal copies with the text left last.
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);
        
        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);
        
        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);
        
        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);

        // with the fancy text shader, outline vertices get a zero uv1.
        Text text = GetComponent<Text>();
		
		
		// This class does not require a Text, hence the null check. The first four times orgSize
		// vertices are outline; the text is the last orgSize.
		if (text != null && text.material.shader == Shader.Find("Text Effects/Fancy Text"))
		    for (int i = 0; i < verts.Count - orgSize; i++)
		    {
			    UIVertex ve = verts[i];

			    ve.uv1 = new Vector2(0,0);

			    verts[i] = ve;
		    }
   
	
        vh.Clear();

        vh.AddUIVertexTriangleStream(verts);
    }
}
