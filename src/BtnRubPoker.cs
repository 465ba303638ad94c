/*
 * Two poker buttons sit under one panel. The turn button reveals all cards and opens the commit
 * panel, the rub button starts the rub animation, and either click hides the panel.
 */
using UnityEngine;

public class BtnRubPoker : MonoBehaviour
{

    public static BtnRubPoker Self;
    GameObject btnTurn;
    GameObject btnRub;

    /// <summary>
    /// The constructor stores the instance in Self so other code can call Show and Hide; the last
    /// constructed instance wins.
    /// </summary>
    BtnRubPoker()
    {
        Self = this;
    }

    // Use this for initialization
    void Start()
    {
        btnTurn = transform.Find("BtnTurnPoker").gameObject;
        btnRub = transform.Find("BtnRubPoker").gameObject;

        UIEventListener.Get(btnTurn).onClick = OnClick;
        UIEventListener.Get(btnRub).onClick = OnClick;
        // The panel starts hidden until Show is called.
        Hide();
    }

    void OnClick(GameObject go)
    {
        if (go == btnTurn)
        {
            SoundHelper.Self.PlayOneShot("btnclick",SoundType.uiSound);
            UIPoker.Self.ShowAllPokers(0);
            Hide();
            UICommitPoker.Self.Show();
        }
        else if (go == btnRub)
        {
            SoundHelper.Self.PlayOneShot("btnclick", SoundType.uiSound);
            UIPoker.Self.RubPokerAnimation(true, false);
            Hide();
        }
    }
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
