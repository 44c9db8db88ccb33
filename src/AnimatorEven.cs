/*
 * Forwards pause and resume calls to the GameManager singleton.
 */
using UnityEngine;

public class AnimatorEven : MonoBehaviour {

	//暂停游戏
	private void PauseEven(){
		GameManager.Instance.PauseManager ();
	}

	//继续游戏
	private void AnimatorClose(){
		GameManager.Instance.BackGame ();
	}
}
