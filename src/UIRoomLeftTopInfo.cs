/*
 * Holds inspector references to the room's top-left info widgets and exposes the first instance
 * whose Start runs through the static Self, which is null until then.
 */
using UnityEngine;

public class UIRoomLeftTopInfo : MonoBehaviour {

    private static UIRoomLeftTopInfo self = null;

    public Transform expandBtn;
    private bool isExpand = false;
    public Transform hashDesc;

    public Transform hashDetail;

    public Transform juhaoTrans;
    public TweenPosition tp;

    public static UIRoomLeftTopInfo Self
    {
        get { 
            return self;
        }
    }

    // Use this for initialization
    void Start () {
        // Only the first instance to reach Start is stored; later instances leave Self unchanged.
        if( null == self ){
            self = this;
        }
	}
	
}
