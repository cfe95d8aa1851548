using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;
using Random = System.Random;
using UnityEngine.Purchasing;

public class BUtil : MonoBehaviour
{
    public static RectTransform SetParent(RectTransform rtChild, Transform trParent)
    {
        rtChild.SetParent(trParent);
        rtChild.localPosition = Vector3.zero;
        rtChild.anchoredPosition = Vector2.zero;
        rtChild.localRotation = Quaternion.identity;
        rtChild.localScale = Vector3.one;

        return rtChild;
    }
    public static Vector3 WorldToCanvas(Camera camera, RectTransform rt, Vector3 pos)
    {
        Vector2 v2Pos = RectTransformUtility.WorldToScreenPoint(camera, pos);
        Vector3 v3World;

        RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, v2Pos, camera, out v3World);

        return v3World;
    }
    public static Color Alpha(MaskableGraphic graphic, float fAlpha = 0)
    {
        Color color = graphic.color;
        color.a = fAlpha;
        graphic.color = color;
        return color;
    }
}
