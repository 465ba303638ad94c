/*
 * Drives one card widget from a packed integer, with the rank code in the low five bits and a suit
 * flag of 1, 2, 4 or 8 in the next four bits. Setting RealVal decodes these and picks the suit,
 * rank and face sprites. Selection raises the card, TurnRound shows or hides its back, and
 * resetDepth orders its sprites. Coroutines move, fade or flip it, and PaiCheck must be set
 * through its property so that selection follows it.
 */
using UnityEngine;
using System.Collections;

public class Pk : MonoBehaviour {
	public UISprite tmp_back;
	public UISprite tmp_face;
	public UISprite tmp_paival;
	public UISprite tmp_dhua;
	public UISprite tmp_dhua2;
	public UISprite tmp_xhua;
	
	public BoxCollider col;
	
	private int realVal = 0;
	/// <summary>
	/// 牌面值
	/// </summary>
	public byte Paival 
	{ 
		get {
            // Codes 0x0F and 0x0E fold to 2 and 1, and every other five-bit code passes through
            // unchanged; for example, realVal 142 is suit 4 with code 14 and gives 1.
            if ((byte)(realVal&0x1F) == 0x0F)
            {
                return 2;
            }else if ((byte)(realVal&0x1F) == 0x0E)
            {
                return 1;
            }
            return (byte)(realVal&0x1F);
        }
	}

    /// <summary>
    /// Folds the same way as Paival; the 16 and 17 cases return the raw code, so only 0x0E and 0x0F
    /// differ from it.
    /// </summary>
    public byte OutPaival
    {
        get
        {
            if ((realVal & 0x1F) == 0x0E)
            {
                return 1;
            }
            else if ((realVal & 0x1F) == 0x0F)
            {
                return 2;
            }
            else if ((realVal & 0x1F) == 0x10)
            {
                return 16;
            }
            else if ((realVal & 0x1F) == 0x11)
            {
                return 17;
            }
            return (byte)(realVal & 0x1F);
        }
    }

    /// <summary>
    /// Gives a counting value: 0x0E is 1, 0x0F is 2, codes 11, 12, 13, 16 and 17 count as 10, and
    /// every other code counts as itself.
    /// </summary>
    public byte SpePaival
    {
        get
        {
             if ((realVal & 0x1F) == 0x0E)
            {
                return 1;
            }
            else if ((realVal & 0x1F) == 0x0F)
            {
                return 2;
            }
            else if ((realVal & 0x1F) == 0x10 || (realVal & 0x1F) == 0x11 || (realVal & 0x1F) == 0x0B || (realVal & 0x1F) == 0x0C || (realVal & 0x1F) == 0x0D) //J-Q-K判断为10
            {
                return 10;
            }
             return (byte)(realVal & 0x1F);
        }
    }
	
	/// <summary>
	/// 花色
	/// </summary>
	public byte Huase {
		get {
            // Reads bits 5 to 8; realVal 142, which is binary 10001110, gives 4.
            return (byte)((realVal >> 5) & 0x0F);
        }
	}

	public int RealVal {
		// Storing a value redraws every sprite at once through GetpaiValRes, so the sprite fields
		// must already be assigned.
		set {
            realVal = value;
            print("realVal:" + realVal);
            print(GetReadableValue());

            GetpaiValRes();
			
		}
		get{
            return realVal;
        }
	}
	
	public int weight {
		get{
            // Puts rank first and suit second: suit flags 1 to 8 stay below 10, so a higher rank
            // always weighs more. Rank 13 of suit 8 gives 138, and rank 1 of suit 1 gives 11.
            return Paival * 10 + Huase;
        }
	}

    private void GetpaiValRes()
    {
        byte huase = Huase;
        byte val = Paival;
        // Keeps the value within 1..13 for sprite names; 14 wraps to 0 and is then forced to 1. The
        // jokers 16 and 17 keep their value and show a face picture.
        if (val < 16) val %= 14;
        if (val == 0) val = 1;

        tmp_xhua.enabled = true;

        // Because redp starts true, suits 1 and 4 and any unknown suit draw a red number; an
        // unknown suit leaves the pip and face sprites as they were.
        bool redp = true;
        // Ranks up to 10 show a pip sprite, while 11 to 13 and the jokers switch to a face picture
        // named by suit and rank, so suit 8 with rank 12 uses min_hei12.
        if (val <= 10 || val == 14)
        {
            tmp_dhua.gameObject.SetActive(true);
            tmp_dhua2.gameObject.SetActive(false);
            if (huase == 1)
            {
                tmp_dhua.spriteName = "icon_fang";
                tmp_xhua.spriteName = "icon_fang";
                redp = true;
            }
            else if (huase == 2)
            {
                tmp_dhua.spriteName = "icon_mei";
                tmp_xhua.spriteName = "icon_mei";
                redp = false;
            }
            else if (huase == 4)
            {
                tmp_dhua.spriteName = "icon_hong";
                tmp_xhua.spriteName = "icon_hong";
                redp = true;
            }
            else if (huase == 8)
            {
                tmp_dhua.spriteName = "icon_hei";
                tmp_xhua.spriteName = "icon_hei";
                redp = false;
            }
        }
        else
        {
            tmp_dhua.gameObject.SetActive(false);
            tmp_dhua2.gameObject.SetActive(true);
            if (huase == 1)
            {
                tmp_xhua.spriteName = "icon_fang";
                tmp_dhua2.spriteName = "min_fang"+ val;
            }
            else if (huase == 2)
            {
                tmp_xhua.spriteName = "icon_mei";
                tmp_dhua2.spriteName = "min_mei" + val;
                redp = false;
            }
            else if (huase == 4)
            {
                tmp_xhua.spriteName = "icon_hong";
                tmp_dhua2.spriteName = "min_hong" + val;
            }
            else if (huase == 8)
            {
                tmp_xhua.spriteName = "icon_hei";
                tmp_dhua2.spriteName = "min_hei" + val;
                redp = false;
            }
        }

        // Jokers 16 and 17 fall outside 1 to 13, so they log an error and keep the previous number
        // sprite and colour.
        if (val < 14 && val > 0)
        {
            if (redp)
            {
                tmp_paival.color = new Color32(0xCC, 0x00, 0x00, 0xFF);
            }
            else
            {
                tmp_paival.color = UnityEngine.Color.black;
            }
            tmp_paival.spriteName = "num_" + val;
        }
        else
        {
			Debug.LogError("牌值有误 v:"+val);
        }

    }
	
	/// <summary>
	/// 是否为庄家
	/// </summary>
	public void SetBanker()
	{
		
	}
	
	/// <summary>
	/// 改变卡牌背景
	/// </summary>
	/// <param name="_pokerBackColor"></param>
	public void SetPokerBack(byte _pokerBackColor)
	{
		tmp_back.spriteName = "PokerBack"+_pokerBackColor;
	}
	
	public bool TurnRound
	{
		set{
			if(value){
				tmp_back.gameObject.SetActive(true);
			}else{
				tmp_back.gameObject.SetActive(false);
			}
		}
		get{
			return tmp_back.gameObject.activeSelf;
		}
	}
	
	public void resetDepth(int baseDepth){
		// The +6 offset and the doubling give each card three depths: the face at 2b, the marks at
		// 2b+1 and the back at 2b+2, so an active back covers the marks. baseDepth 0 gives 12, 13
		// and 14, and the next card starts two higher.
		baseDepth+=6;
		tmp_back.depth = (baseDepth*2)+2;
		
		tmp_face.depth = baseDepth*2;
		
		tmp_dhua.depth = (baseDepth*2)+1;
		tmp_dhua2.depth = (baseDepth*2)+1;
		tmp_xhua.depth = (baseDepth*2)+1;
		tmp_paival.depth = (baseDepth*2)+1;
	}
	
	public bool Color
	{
		set{
		}
	}
	
	public PaiChecktype PaiCheck 
	{
		get {
			return paicheck;
		}
		set {
			// The field is stored before IsCheckPai runs, because IsSelect reads it to decide
			// whether an unselect may lower the card.
			paicheck = value;
			IsCheckPai(paicheck);
		}
	}
	private PaiChecktype paicheck;
	
	private void IsCheckPai(PaiChecktype checkType) {
		// Color's setter does nothing, so only IsSelect and eventable take effect; any value other
		// than these two cases changes nothing.
		switch (checkType) {
		case PaiChecktype.NONE:
			IsSelect = false;
			Color = true;
			eventable = true;
			break;
		case PaiChecktype.TIMCHECK:
			//被选中且是当前玩家牌列
			IsSelect = true;
			Color = false;
			eventable = true;
			break;
		}
	}
	
	public bool IsSelect{
		set{
			if (value) {
				// Selection lifts the card to local y 30; unselecting lowers it to 0 only while
				// the check state is NONE, so a checked card stays raised.
				transform.localPosition = new Vector3(transform.localPosition.x, 30, transform.localPosition.z);
				col.center = new Vector3(0,0,0);
			}else{
				if (paicheck == PaiChecktype.NONE) {
					transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
					col.center = new Vector3(0,0,0);
				}
			}   
		}
	}

    private bool visible = false;
    /// <summary>
    /// 卡牌可见属性
    /// </summary>
    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
            if (gameObject.active != value)
            {
                if (value)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
	public bool eventable = false;
	
	public void Init(){
		
		// Only the raw value is cleared, with no redraw, so the sprites keep the last card until
		// RealVal is set again.
		realVal = 0;
		Visible = false;
		PaiCheck = PaiChecktype.NONE;
		eventable = false;
		TurnRound = true;
		Color = true;
	}

	public string GetReadableValue()
	{
		byte huase = Huase;
		byte nNum = Paival;
		string nHsName = huase == 1 ? "方片" : huase == 2 ? "梅花" : huase == 4 ? "红桃" : huase == 8 ? "黑桃" : "错误"+huase;
		// J, Q and K are named and other ranks fall back to the number, with any rank whose
		// remainder by 13 is 1 reading as A; an unknown suit gives an error text followed by its
		// number.
		nHsName += nNum == 11 ? "J" : nNum == 12 ? "Q" : nNum == 13 ? "K" : nNum%13 == 1 ? "A" : nNum.ToString();
		return nHsName;
	}
	
	public void MoveTo(Vector3 topos,float time = 0){
		
		if(time>0&&gameObject.active){
			StartCoroutine(moveTrans(topos,time));
		}else{
			transform.position = topos;
		}
	}
	private IEnumerator moveTrans (Vector3 toPos,float time = 0){
		float val = 0;
		float smoothval = 0;
		
		float bTime = Time.time;
		Vector3 fpos = transform.position;
		// The loop runs until the elapsed time reaches time; the last fraction can exceed 1, but
		// Vector3.Lerp clamps it, so the card ends exactly on the target. Yielding a plain value
		// resumes on the next frame.
		while(val<time){
			val = Time.time - bTime;
			smoothval = val/time;
			transform.position = Vector3.Lerp(fpos,toPos,smoothval);
			yield return 2;
		}
	}
	
	public void MoveTo(Vector3 fpos,Vector3 topos,float time = 0){
		
		if(time>0&&gameObject.active){
			StartCoroutine(moveTrans(fpos,topos,time));
		}else{
			// Unlike the one-argument overload, this overload works in local space for both the
			// snap and the animation.
			transform.localPosition = topos;
		}
	}
	private IEnumerator moveTrans (Vector3 fpos,Vector3 topos,float time = 0){
		float val = 0;
		float smoothval = 0;
		
		float bTime = Time.time;
		while(val<time){
			val = Time.time - bTime;
			smoothval = val/time;
			transform.localPosition = Vector3.Lerp(fpos,topos,smoothval);
			yield return 2;
		}
	}
	
	public void MoveTo (Transform fromTrans,Transform toTrans,float time = 0){
		
		if(time>0&&gameObject.active){
			StartCoroutine(moveTrans(fromTrans,toTrans,time));
		}else{
			transform.position = toTrans.position;
			transform.rotation = toTrans.rotation;
			transform.localScale = toTrans.localScale;
		}
	}
	private IEnumerator moveTrans (Transform fromTrans,Transform toTrans,float time = 0){
		float val = 0;
		float smoothval = 0;
		
		float bTime = Time.time;
		Vector3 fpos = fromTrans.position;
		Vector3 tpos = toTrans.position;
		Vector3 fscale = fromTrans.localScale;
		Vector3 tscale = toTrans.localScale;
		Quaternion fqua = fromTrans.rotation;
		Quaternion tqua = toTrans.rotation;
		
		while(val<time){
			val = Time.time - bTime;
			smoothval = val/time;
			transform.position = Vector3.Lerp(fpos,tpos,smoothval);
			transform.rotation = Quaternion.Slerp(fqua,tqua,smoothval);
			transform.localScale = Vector3.Lerp(fscale,tscale,smoothval);
			yield return 2;
		}
	}
	
	/// <summary>
	/// 透明度渐变 100,150,1
	/// </summary>
	/// <param name="formalpha">Formalpha.</param>
	/// <param name="toalpha">Toalpha.</param>
	/// <param name="time">Time.</param>
	public void MoveAlpha(byte formalpha,byte toalpha,float time = 0){
		// A zero time hides the card at once, whatever toalpha is.
		if(time>0){
			StartCoroutine(AlphaAnim(formalpha,toalpha,time));
		}else{
			Visible = false;
		}
	}
	private IEnumerator AlphaAnim (byte fromalpha,byte toalpha,float time = 0){
		float val = 0;
		float smoothval = 0;
		
		float bTime = Time.time;
		
		while(val<time){
			val = Time.time - bTime;
			smoothval = val/time;
			
			byte alpha = (byte)(Mathf.Lerp(fromalpha,toalpha,smoothval));
			paialphachange(alpha);
			yield return 2;
		}
		// Mathf.Lerp clamps the fraction, so the last step reaches toalpha; a target of 0 hides
		// the card.
		if(toalpha == 0){
			Visible = false;
		}
	}
	
	private void paialphachange(byte alpha)
	{
		if (alpha == 0) Visible = false;
		else if (alpha > 0 && alpha <= 255)
		{
			// Every sprite is tinted white at the new alpha, which replaces the red or black
			// colour of the number sprite.
			tmp_back.color = new Color32(0xFF, 0xFF, 0xFF, alpha);
			tmp_dhua.color = new Color32(0xFF, 0xFF, 0xFF, alpha);
			tmp_dhua2.color = new Color32(0xFF, 0xFF, 0xFF, alpha);
			tmp_face.color = new Color32(0xFF, 0xFF, 0xFF, alpha);
			tmp_paival.color = new Color32(0xFF, 0xFF, 0xFF, alpha);
			tmp_xhua.color = new Color32(0xFF, 0xFF, 0xFF, alpha);
		}
	}

    public void fanPaiAni()
    {
        StartCoroutine(CreateDealPokerAnim());
    }

    IEnumerator OnFanPaiFinish()
    {
        yield return new WaitForSeconds(0.15f);
        TurnRound = false;
        iTween.rotateTo(gameObject, 0.15f, 0f, 0f, 0f, 0f);
    }

    /// <summary>
    /// Turns the card edge-on to -90 degrees, swaps its back for its face there and turns it back
    /// to 0; at a target of 60 fps each half lasts 9 frames.
    /// </summary>
    IEnumerator CreateDealPokerAnim()
    {
        Vector3 rotateFrom = Vector3.zero;
        Vector3 rotateTo = new Vector3(0, -90.0f, 0);
        TurnRound = true;
        float time = 0.15f;
        // Duration is counted in frames, so it matches 0.15 s only at the target rate. If
        // targetFrameRate is zero or negative, allFrame is 0, both loops are skipped and the card
        // flips at once.
        int allFrame = (int)(time * Application.targetFrameRate);
        int frame = 0;

        while (frame < allFrame)
        {
            frame++;
            float f = (float)frame / allFrame;
            transform.localEulerAngles = Vector3.Lerp(rotateFrom, rotateTo, f);
            yield return null;
        }
        
        TurnRound = false;
        time = 0.15f;
        allFrame = (int)(time * Application.targetFrameRate);
        frame = 0;
        rotateFrom = new Vector3(0,-90f,0);
        rotateTo = Vector3.zero;

        while (frame < allFrame)
        {
            frame++;
            float f = (float)frame / allFrame;
            transform.localEulerAngles = Vector3.Lerp(rotateFrom, rotateTo, f);
            yield return null;
        }
        transform.localEulerAngles = rotateTo;
    }
}
