/*
 * UINumber shows a string with a row of child objects named key0, key1 and so on. The constructor
 * counts up to 20 of them and records their centre and spacing, and SetNumber shows one object per
 * character, recentres the row and sets each digit's texture. AnimTexture loads frames key1 to
 * key19 from UITextures and cycles one object's texture through them.
 */
using UnityEngine;

public class UINumber
{
    public GameObject[] Numbers = null;
	public int Length;

	float fCenter;
	float fOffset;
    string FontName = string.Empty;

    public UINumber(Transform tranParent, string key, string font)
    {
        FontName = font;
        Length = 0;
        for (int i = 0; i < 20; i++)
        {
            Transform n = tranParent.Find(key + i);
            if (n == null)
                break;
            Length++;
        }
        Numbers = new GameObject[Length];
        for (int i = 0; i < Length; i++)
        {
            Numbers[i] = tranParent.Find(key + i).gameObject;
        }
        // The centre is the midpoint of the first and last digit; with a single digit the spacing
        // stays 0.
        fCenter = (Numbers[0].transform.localPosition.x + Numbers[Length - 1].transform.localPosition.x) / 2f;
        if (Numbers.Length > 1)
            fOffset = Numbers[1].transform.localPosition.x - Numbers[0].transform.localPosition.x;
    }

	public void SetNumber(string sNumber)
	{
		// Example: centre 0, spacing 10, "123" puts digits at -10, 0, 10; objects past the
		// string's length are hidden, and extra characters have no object.
		float left = fCenter - ((sNumber.Length-1) * fOffset*0.5f);
		int count = sNumber.Length;
		for (int i = 0; i < Numbers.Length; i++)
		{
			GameObject work = Numbers[i];
			work.SetActive((i < count));
			if (work.activeSelf == false)
				continue;
			
			Vector3 pos = work.transform.localPosition;
			pos.x = left + (fOffset * i);
			work.transform.localPosition = pos;
			string s = sNumber.Substring(i,1);
            // The texture key becomes font + "/" + character, for example "money/5".
            UIProcess_Base.SetNumberTexture(work, FontName + "/", s);
		}
	}
}



public class AnimTexture
{
    private GameObject Object;
    private Texture2D[] Textures;
    int Index = 0;

    public AnimTexture(Transform tranParent, string key)
    {
        int Count = 0;
        // Counting stops at the first missing frame, so at most 19 frames are loaded.
        for (int i = 1; i < 20; i++)
        {
            Texture2D t = (Texture2D)Resources.Load("UITextures/" + key + i);
            if (t == null)
                break;
            Count++;
        }

        Object = tranParent.gameObject;
        Textures = new Texture2D[Count];
        for (int i = 1; i <= Count; i++)
        {
            Textures[i - 1] = (Texture2D)Resources.Load("UITextures/" + key + i);
        }
    }

    public void ChageNext()
    {
        // The index is advanced before use, so the first call shows the second frame; with 3
        // frames the order is 1, 2, 0, 1.
        Index++;
        if (Index >= Textures.Length)
            Index = 0;
        Object.renderer.material.mainTexture = Textures[Index];
    }

    public void SetVisabled(bool isVisabled)
    {
        if (Object.activeSelf != isVisabled)
            Object.SetActive(isVisabled);
    }
}
