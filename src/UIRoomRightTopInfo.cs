/*
 * Holds inspector references to the room's top-right widgets, including the room label, and
 * exposes the first started instance through Self, which is null before Start runs.
 */
using UnityEngine;

public class UIRoomRightTopInfo : MonoBehaviour {

    private static UIRoomRightTopInfo self = null;

    public Transform djTrans;

    public Transform minTrans;

    public Transform deskIdTrans;

    public Transform expandBtn;

    public TweenPosition tp;
    public UILabel roomLabel;//包间号

    private bool isExpand = false;

    public static UIRoomRightTopInfo Self
    {
        get { 
            return self;
        }
    }

    // Use this for initialization
    void Start () {
        // Later instances never replace the stored one, so Self keeps pointing at the first.
        if( null == self ){
            self = this;
        }
    }
}
