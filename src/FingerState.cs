using UnityEngine;

public class FingerState : MonoBehaviour {

	void Start () {
	
	}


	//被碰撞，挂了
	void OnTriggerEnter2D(Collider2D c){
		GameManager.GetInstance ().GameOverMan (gameObject);
	}

	//游戏结束
	void GameOver(){
		GameManager.GetInstance ().GameOver ();
	}
}
