/*
 * Shows a large card. Awake caches the back object and the value and suit sprites of two corners
 * by child path, and SetPoker loads a full face texture from Resources and updates both corners.
 */
using UnityEngine;

public class PkBig : MonoBehaviour
{
	private GameObject objPokerBack;
	public UITexture texFore;
	private UISprite[] spValue = new UISprite[2];
	private UISprite[] spHua = new UISprite[2];
	
	private Color red = new Color(0.8f, 0f, 0f, 1f);
	private Color black = new Color(0f, 0f, 0f, 1f);

	public bool TurnRound
	{
		set
		{
			if (value)
			{
				objPokerBack.gameObject.SetActive(true);
			}
			else
			{
				objPokerBack.gameObject.SetActive(false);
			}
		}
	}

	void Awake()
	{
		// A missing child path makes Find return null, so this line fails and the corners stay
		// unset.
		objPokerBack = transform.Find("back/back").gameObject;
		for (int i = 0; i < 2; i++)
		{
			spValue[i] = transform.Find("face/Corner"+i+"/value").GetComponent<UISprite>();
			spHua[i] = transform.Find("face/Corner" + i + "/xhua").GetComponent<UISprite>();
		}
		
	}
	
	public void SetPoker(byte value,byte huase)
	{
        string faceName;
		string huaName;
        // Suits 1, 2, 4 and 8 pick the texture prefix and the corner icon; any other suit logs an
        // error and returns with every sprite unchanged.
        if (huase == 1)
        {
			faceName = "fangkuai" + value;
			huaName = "icon_fang";
		}else if(huase == 2){
			faceName = "meihua" + value;
			huaName = "icon_mei";
		}else if(huase == 4){
			faceName = "hongtao" + value;
			huaName = "icon_hong";
		}else if(huase == 8){
			faceName = "heitao" + value;
			huaName = "icon_hei";
		}else{
            Debug.LogError("PokerBig SetPoker 错误的花色 huase:" + huase);
			return;
		}
		texFore.mainTexture = Resources.Load<Texture2D>("RubPokerFace/" + faceName);
		for (int i = 0; i<spValue.Length; i++)
		{
			spValue[i].spriteName = "num_" + value.ToString();
			// Suits 1 and 4 colour the corner values red, and the others black.
			if(huaName == "icon_hong"||huaName == "icon_fang"){
				spValue[i].color = red;
			}else{
				spValue[i].color = black;
			}
			spHua[i].spriteName = huaName;
		}
	}

	public void SetCornerAlpha(bool isShow)
	{
	}

	private Color GetColor(UISprite sp, bool isShow)
	{
		return new Color(sp.color.r, sp.color.g, sp.color.b, isShow ? 1 : 0);
	}
}
