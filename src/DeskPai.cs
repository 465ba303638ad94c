/*
 * Keeps five cards stacked at center and fades one when it is dealt. Start creates them hidden,
 * each raised Y_pyi above the one before. Fapai records the dealt index so that Tou returns that
 * card's transform, then calls MoveAlpha on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeskPai : MonoBehaviour {
    const byte deskpainum = 5;
    public Transform center;
    public GameObject prepai;
    const float Y_pyi = 0.02f;
    List<Pk> AllDeskPai = new List<Pk>();
    byte paiindex;

    private static DeskPai self = null;
    /// <summary>
    /// 自己
    /// </summary>
    public static DeskPai Self
    {
        get
        {
            return self;
        }
    }
    /// <summary>
    /// Gives card 0 until Fapai has been called; the stored index must be below five.
    /// </summary>
    public Transform Tou
    {
        get
        {
            return AllDeskPai[paiindex].transform;
        }
    }

	// Use this for initialization
	void Start () {
        if (self == null)
        {
            self = this;
        }
        for (byte i = 0; i < deskpainum; i++)
        {
            GameObject mypai = GameObject.Instantiate(prepai);
            mypai.transform.parent = center;
            mypai.transform.localRotation = Quaternion.identity;
            mypai.transform.localPosition = new Vector3(0, i * Y_pyi, 0);
            Pk pk = mypai.GetComponent<Pk>();
            pk.Visible = false;
            pk.TurnRound = true;
            AllDeskPai.Add(pk);
        } 
	}

    public void Hide()
    {
        foreach (Pk pk in AllDeskPai)
        {
            pk.Visible = false;
        }
    }
    public void Fapai(byte i)
    {
        paiindex = i;
        StartCoroutine(fapaianim(i));
    }

    IEnumerator fapaianim(byte i)
    {
        AllDeskPai[i].MoveAlpha(255, 0, 0.3f);
        yield return new WaitForSeconds(0.3f);
    } 
}
