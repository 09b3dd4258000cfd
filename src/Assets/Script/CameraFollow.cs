/*
 * Moves the camera to follow the cube on the ground plane, keeping the offset it had at Start, and
 * tweens its height when the target reaches the upper level. Update sets the position directly
 * each frame unless a height tween is running or following has been stopped. The same component
 * also runs the ending slideshow, fading a full-screen image in and out through a series of
 * textures.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CameraFollow : MonoBehaviour {
	
	
	public GameObject cube;
	Transform ts;
	
	Vector3 orgPos;//camera original pos
	float curY;
	bool isTween = false;
	
	
	void Start () {
		stopUpdate = false;
		
		ts = this.GetComponent<Transform>();
		// The starting position acts as a fixed offset that is added to the cube's x and z every
		// frame.
		orgPos = new Vector3(ts.position.x , ts.position.y , ts.position.z);
		curY = orgPos.y;
		
		
		endingObj = GameObject.Find ("ending");
		imageObj = endingObj.GetComponent<RawImage> ();
		imageObj.color = new Color(1,1,1,0);
		endingObj.SetActive (false);

	}
	
	bool stopUpdate = false;
	
	void Update () {
		if (stopUpdate) return ;
		// While isTween is set, this line is skipped so it can't overwrite the DOTween move; the
		// tween's OnComplete clears the flag.
		if (!isTween)		ts.position = new Vector3(orgPos.x + this.cube.transform.position.x , curY , orgPos.z + this.cube.transform.position.z);
	}
	
	
	public void do_Y_follow(Vector3 toPos)
	{
		isTween = true;
		
		// A target above y 3 lifts the camera to 3.9 over its starting height; anything lower
		// returns it to the starting height. curY keeps the new height for Update once the tween
		// ends.
		if (toPos.y > 3)
		{
			float tY = 3.9f + orgPos.y;
			ts.DOMove( new Vector3(orgPos.x + toPos.x , tY , orgPos.z + toPos.z) , 0.5f).OnComplete(()=>{isTween = false;} );
			curY = tY;
		}else{
			ts.DOMove( new Vector3(orgPos.x + toPos.x , orgPos.y , orgPos.z + toPos.z) , 0.5f).OnComplete(()=>{isTween = false;} );;
			curY = orgPos.y;
		}
	}
	
	
	public void stopUpdatePos()
	{
		stopUpdate = true;
	}

	GameObject endingObj;
	RawImage imageObj;
	int endIdx = 0;

	
	public void playEnding() {
		endingObj.SetActive (true);
		doTween ();
	}
	
	/// <summary>
	/// Each cycle fades in over 2 s, waits 4 s, fades out over 1 s, then loads img/end_N and
	/// recurses. The starting texture and end_1 to end_4 are shown; end_5 is loaded when endIdx
	/// reaches 5, and the next call returns at once.
	/// </summary>
	void doTween()
	{
		if (endIdx > 4)	return;
		imageObj.DOColor (new Color(1,1,1,1), 2).OnComplete(()=>{imageObj.DOColor (new Color(1,1,1,0), 1).SetDelay(4).OnComplete (()=>{
		endIdx++;
		Texture texture=(Texture)Resources.Load("img/end_"+endIdx, typeof(Texture));
		imageObj.texture = texture;
		doTween ();
		});
		});
	}
	
	
}
