/*
 * Forwards this object's 2D trigger hits and its GameOver call to the GameManager singleton.
 */
using UnityEngine;

public class FingerState : MonoBehaviour {

	void Start () {
	
	}


	//被碰撞，挂了
	void OnTriggerEnter2D(Collider2D c){
		GameManager.Instance.GameOverAnimation (gameObject);
	}

	//游戏结束
	void GameOver(){
		GameManager.Instance.GameOver ();
	}
}
