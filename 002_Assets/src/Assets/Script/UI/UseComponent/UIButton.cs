/*
 * Holds a menu button and shows its selection state. Type 1 (constructors without texture names)
 * enables or disables the renderer, and type 2 swaps between a normal and a selected texture from
 * UIProcess_Base.GetPicture. ShopButton works the same way but adds Row and Column. The
 * parameterless constructor leaves the type at 0, so SetSelected then does nothing.
 */
using UnityEngine;

public class UIButton
{
	public int Index;
	public int Row;
	public int Column;
	public GameObject MenuObject;
	public Texture2D Texture1;
	public Texture2D Texture2;
	/// <summary>
	/// OnUpdate only blinks the cursor when this is true.
	/// </summary>
	public bool IsShowCursor = true;
	int UIType;

    public UIButton()
    {
    }

	public UIButton(int id, GameObject obj)
	{
		UIType = 1;
		Index = id;
		MenuObject = obj;
	}
    public UIButton(int id, GameObject obj, bool IsShow)
    {
        UIType = 1;
        Index = id;
        MenuObject = obj;
        IsShowCursor = IsShow;
    }

    public UIButton(int id, GameObject obj, string picName1, string picName2)
	{
		UIType = 2;
		Index = id;
		MenuObject = obj;
		Texture1 = UIProcess_Base.GetPicture(picName1);
		Texture2 = UIProcess_Base.GetPicture(picName2);
	}

	public void SetSelected(bool isSelected)
	{
		if (UIType == 1)
		{
			MenuObject.renderer.enabled = isSelected;
		}
		else if (UIType == 2)
		{
			// Texture2 is the selected look and Texture1 the normal one.
			MenuObject.renderer.material.mainTexture = (isSelected)? Texture2:Texture1;
		}
	}
}

public class ShopButton
{
	public int Row;
	public int Column;
	public GameObject MenuObject;
	public Texture2D Texture1;
	public Texture2D Texture2;
	public bool IsShowCursor = true;
	int UIType;

	public ShopButton(int row, int col, GameObject obj, bool IsShow)
	{
		UIType = 1;
		Row = row;
		Column = col;
		MenuObject = obj;
		IsShowCursor = IsShow;
	}

	public ShopButton(int row, int col, GameObject obj, string picName1, string picName2)
	{
		UIType = 2;
		Row = row;
		Column = col;
		MenuObject = obj;
		Texture1 = UIProcess_Base.GetPicture(picName1);
		Texture2 = UIProcess_Base.GetPicture(picName2);
	}
	
	public void SetSelected(bool isSelected)
	{
		if (UIType == 1)
		{
			MenuObject.renderer.enabled = isSelected;
		}
		else if (UIType == 2)
		{
			MenuObject.renderer.material.mainTexture = (isSelected)? Texture2:Texture1;
		}
	}
}
