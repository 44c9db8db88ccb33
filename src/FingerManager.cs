/*
 * Drives two finger objects from touch input. Each frame, touches in the lower half of the screen
 * decide which finger slides toward its end point, while an untouched finger slides back to its
 * start. Init must run first, because it finds the fingers, adapts their sizes and positions
 * through the GameManager, and records the start and end points from the adapted positions. The
 * same instance owns the fingers' four particle systems and two animators, switches them during
 * the game-over sequence, and resets all of this in Restart.
 */
using UnityEngine;

public class FingerManager : BaseManager {

	GameObject fingerLeft;
	GameObject fingerRight;

	private bool isTouchLift; //是否触碰左边屏幕
	private bool isTouchRight; //是否触碰右边屏幕
	float screenWidth;
	/// <summary>
	/// Both speeds are raw values that Init rescales once through ScreenAdapt.
	/// </summary>
	float toTouchSpeed=30; //触碰时速度
	float touchSpeed=30;//松手时的速度

	//手指的其实，结束位置
	Vector3 startFingerLift;
	Vector3 startFingerRight;
	Vector3 endFingerLeft;
	Vector3 endFingerRight;

	GameObject scoreBound;//计分板
	//粒子摄像机
	ParticleSystem particleSystemLifeLeft;
	ParticleSystem particleSystemLifeLeftDie;
	ParticleSystem particleSystemLifeRightDie;
	ParticleSystem particleSystemLifeRight;

	//音效摄像机
	AudioSource audioSource;

	//动画控制器
	Animator animatorL;
	Animator animatorR;

	public FingerManager(GameManager gameManager):base(gameManager){
		
	}

	public void Init(){
		//获取手指
		fingerLeft = GameObject.Find ("LeftFinger");
		fingerRight = GameObject.Find ("RightFinger");
		// Screen.width / 2 is integer division, so a width of 1081 gives 540.
		screenWidth = Screen.width / 2;

		toTouchSpeed = PosGet (toTouchSpeed); 
		touchSpeed = PosGet (touchSpeed);
		//设置大小
		fingerLeft.transform.localScale = PosGet (fingerLeft.transform.localScale);
		fingerRight.transform.localScale = PosGet (fingerRight.transform.localScale);


		//设置位置
		fingerLeft.transform.position = PosGet(fingerLeft.transform.position);
		fingerRight.transform.position = PosGet(fingerRight.transform.position);

		//设置触摸左右移动的位置
		startFingerLift = fingerLeft.transform.position;
		startFingerRight = fingerRight.transform.position;
		// Start and end points are taken after adaptation; each end point keeps its finger's y and
		// uses an adapted x of -2 or 2.
		endFingerLeft = new Vector3 (PosGet (-2f), fingerLeft.transform.position.y, 0);
		endFingerRight = new Vector3 (PosGet (2f), fingerRight.transform.position.y, 0);
		//设置计分板
		scoreBound = GameObject.Find ("ScoreBoundary");
		scoreBound.transform.localScale = PosGet(scoreBound.transform.localScale);
		scoreBound.transform.position = PosGet (scoreBound.transform.position);

		//初始化粒子系统
		particleSystemLifeLeft = fingerLeft.transform.GetChild (0).GetComponent<ParticleSystem> ();
		// Child order differs between the fingers: on the left, child 0 is particleSystemLifeLeft
		// and child 1 its Die system, while on the right child 0 is the Die system.
		// ParticleSystemOpen relies on these pairings.
		particleSystemLifeLeftDie = fingerLeft.transform.GetChild (1).GetComponent<ParticleSystem> ();
		particleSystemLifeLeft.transform.localScale = PosGet (particleSystemLifeLeft.transform.localScale);
		particleSystemLifeLeftDie.transform.localScale = PosGet (particleSystemLifeLeftDie.transform.localScale);

		particleSystemLifeRightDie = fingerRight.transform.GetChild (0).GetComponent<ParticleSystem> ();
		particleSystemLifeRight = fingerRight.transform.GetChild (1).GetComponent<ParticleSystem> ();
		particleSystemLifeRightDie.transform.localScale = PosGet (particleSystemLifeRightDie.transform.localScale);
		particleSystemLifeRight.transform.localScale = PosGet (particleSystemLifeRight.transform.localScale);

		animatorL = fingerLeft.GetComponent<Animator> ();
		animatorR = fingerRight.GetComponent<Animator> ();

		particleSystemLifeLeft.gameObject.SetActive (false);
		particleSystemLifeRightDie.gameObject.SetActive (false);
		particleSystemLifeLeftDie.gameObject.SetActive (false);
		particleSystemLifeRight.gameObject.SetActive (false);
	}

	//音乐处理
	public override void SourcePlay(AudioClip audioClip){
		
		// The AudioSource is fetched from the left finger on first use, and each call replaces the
		// clip and restarts playback.
		if (audioSource == null) {
			audioSource = fingerLeft.GetComponent<AudioSource> ();
		}
		audioSource.clip = audioClip;
		audioSource.Play ();
	}

	public void Update(){
		TouchMove ();
	}

	//触摸移动
	void TouchMove(){
		// Both flags are rebuilt from scratch each frame. Touches in the upper half are ignored,
		// and two touches can set both flags at once.
		if (Input.touchCount > 0) {
			isTouchLift = false;
			isTouchRight = false;
			for (int i = 0; i < Input.touchCount; i++) {
				Vector2 touchPosition = Input.GetTouch (i).position;

				if (touchPosition.y <= Screen.height / 2) {
					//左
					if (GetIsOnLift (touchPosition.x)) {
						// GetIsOnLift is true for x beyond half the width, so a right-half touch
						// sets isTouchLift, which moves fingerRight, and a left-half touch moves
						// fingerLeft.
						isTouchLift = true; 
					} else { //向右边触碰
						isTouchRight = true;
					}
				}
			}
		} else {
			isTouchLift = false;
			isTouchRight = false;
		}


		//右边动
		if (isTouchLift) {
			// MoveTowards never overshoots, so a finger stops exactly at its end or start point.
			fingerRight.transform.position = Vector3.MoveTowards (fingerRight.transform.position, endFingerRight, toTouchSpeed * Time.deltaTime);
		} else {
			fingerRight.transform.position = Vector3.MoveTowards (fingerRight.transform.position, startFingerRight, touchSpeed * Time.deltaTime);
		}

		//左边动
		if (isTouchRight) {
			fingerLeft.transform.position = Vector3.MoveTowards (fingerLeft.transform.position, endFingerLeft, toTouchSpeed * Time.deltaTime);
		} else {
			fingerLeft.transform.position = Vector3.MoveTowards (fingerLeft.transform.position, startFingerLift, touchSpeed * Time.deltaTime);
		}
	}

	//判断当前触摸是不是左边
	bool GetIsOnLift(float tx){
		if (tx > screenWidth)
			return true;
		return false;
	}

	//开启粒子系统
	public void ParticleSystemOpen(bool isOpen){
		//左边
		if (!particleSystemLifeLeft.gameObject.activeSelf) {
			// Two pairs are toggled. While particleSystemLifeLeft is inactive, a call sets it
			// together with the right Die system; once it is active, calls set the left Die system
			// and particleSystemLifeRight instead.
			particleSystemLifeLeft.gameObject.SetActive (isOpen);
			particleSystemLifeRightDie.gameObject.SetActive(isOpen);
		} else {
			particleSystemLifeLeftDie.gameObject.SetActive (isOpen);
			particleSystemLifeRight.gameObject.SetActive(isOpen);
		}

	}

	//重新开始
	public void Restart(){
		isTouchRight = false;
		isTouchLift = false;
		fingerLeft.transform.position = startFingerLift;
		fingerRight.transform.position = startFingerRight;

		// This re-enables animators that GameOverAnimatorOpen may have disabled; the isDie
		// parameters are cleared separately by GameOverAnimatorClose.
		fingerLeft.GetComponent<Animator> ().enabled = true;
		fingerRight.GetComponent<Animator> ().enabled = true;
		GameOverParticleSystemClose ();
	}

	//关闭人物解体的粒子系统
	public void GameOverParticleSystemClose() {
		particleSystemLifeLeft.gameObject.SetActive (false);
		particleSystemLifeRightDie.gameObject.SetActive(false);
		particleSystemLifeLeftDie.gameObject.SetActive(false);
		particleSystemLifeRight.gameObject.SetActive (false);
	}

	//关闭人物解体的动画
	public void GameOverAnimatorClose() {
		animatorL.SetBool ("isDie", false);
		animatorR.SetBool ("isDie", false);
	}

	//人物解体
	public void GameOverAnimatorOpen(GameObject gameObject) {
		// Sets isDie on the finger that was hit and disables the other finger's animator unless it
		// is already dying. Any other object does nothing.
		if (gameObject == fingerLeft) {
			
			animatorL.SetBool ("isDie", true);
			if (!animatorR.GetBool ("isDie")) {
				animatorR.enabled = false;
				
			}

		} else if (gameObject == fingerRight) {
			if (!animatorL.GetBool ("isDie")) {
				animatorL.enabled = false;
				
			}
			animatorR.SetBool ("isDie", true);
		}
	}

	//关闭动画
	public void AnimatorEnabled() {
		// Each animator flips on its own, so two animators that already differ stay opposite.
		animatorL.enabled = !animatorL.enabled;
		animatorR.enabled = !animatorR.enabled;
	}

	//点击的特效是否结束
	public void ParticleSystemPlay(bool isPlay) {
		// The flag is inverted: false plays all four systems and true stops them.
		if (!isPlay) {
			particleSystemLifeRight.Play ();
			particleSystemLifeRightDie.Play ();
			particleSystemLifeLeftDie.Play ();
			particleSystemLifeLeft.Play ();
		} else {
			particleSystemLifeRight.Stop ();
			particleSystemLifeRightDie.Stop ();
			particleSystemLifeLeftDie.Stop ();
			particleSystemLifeLeft.Stop ();
		}
	}


	//坐标计算
	Vector3 PosGet(Vector3 pos){
		return gameManager.ScreenAdapt (pos);
	}
	//坐标计算2d
	float PosGet(float f){
		return gameManager.ScreenAdapt (f);
	}

}
