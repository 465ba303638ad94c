/*
 * Moves the object onto a target transform, either at once or through a per-frame coroutine that
 * lerps position and slerps rotation. The animated path hides the object and resets its local
 * position and scale when it ends, while the instant path leaves it as it is and also copies the
 * target's scale.
 */
using UnityEngine;
using System.Collections;

public class MoveCm : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void show()
    {
		gameObject.SetActive(true);
    }

    private void init()
    {
		gameObject.SetActive(false);
		transform.localPosition = new Vector3(0,0,0);
		transform.localScale = new Vector3(2,2,1);
    }
	
	public void MoveTo (Transform fromTrans,Transform toTrans,float time = 0){
		
		// Animation needs an active object, since a coroutine cannot start on an inactive one;
		// otherwise, or with time 0, the object snaps to the target.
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
		Quaternion fqua = fromTrans.rotation;
		Quaternion tqua = toTrans.rotation;
		
		while(val<time){
			val = Time.time - bTime;
			smoothval = val/time;
			transform.position = Vector3.Lerp(fpos,tpos,smoothval);
			transform.rotation = Quaternion.Slerp(fqua,tqua,smoothval);
			yield return 2;
		}
		init ();
	}
}
