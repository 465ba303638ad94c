/*
 * A user-detail panel that slides between y -270 and the origin with one-second iTween moves.
 * showDetailInfo fills the labels and then shows the panel. isShow makes repeated show or close
 * calls do nothing, so a tween is not restarted.
 */
using UnityEngine;

public class UIShowUserDetail : MonoBehaviour {

    private static UIShowUserDetail self = null;

    private Vector3 from = new Vector3(0, -270, 0);
    private Vector3 to = new Vector3(0, 0, 0);
    /// <summary>
    /// Starting true lets close() in Start actually run the tween down to from. Starting false
    /// would skip the tween.
    /// </summary>
    private bool isShow = true;

    public UILabel nickLabel;

    public UILabel sexLabel;

    public UILabel addressLabel;

    public UILabel gradeLabel;

    public UILabel rateLabel;

    public UISprite picLabel;

    public static UIShowUserDetail Self
    {
        get { 
            return self;
        }
    }

    // Use this for initialization
    void Start () {
	    if( null == self ){
            self = this;
        }

        // Closing right after registering leaves the panel hidden until showDetailInfo is called.
        close();
	}

    /// <summary>
    /// The labels are filled before show so the text is already in place as the panel slides in.
    /// </summary>
    public void showDetailInfo( string nick, string sex, string address, string grade, string rate ){
        nickLabel.text = nick;
        sexLabel.text = sex;
        addressLabel.text = address;
        gradeLabel.text = grade;
        rateLabel.text = rate;
        show();
    }
    public void show(){
        if ( !isShow )
        {
            isShow = true;
            iTween.moveTo(this.gameObject, 1f, 0, to);
        }
    }

    public void close()
    {
        if (isShow)
        {
            isShow = false;
            iTween.moveTo(this.gameObject, 1f, 0, from);
        }
    }
}
