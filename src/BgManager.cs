/*
 * Scrolls two background sprites downward at a speed scaled to the screen. Once either one falls
 * to twice the screen height below the origin, it wraps back above the other, and the obstacles
 * parented to it are re-randomised. Init must run first, because it finds the backgrounds, loads
 * the sprites and then calls BgPosInit, which stacks the two backgrounds one above the other.
 * Obstacles join one of two lists through Obstacle1Add or Obstacle2Add. BgStage raises the speed
 * and changes stage at set counts, and at 35 it arms flags that BgMove reads on later wraps to
 * switch sprites.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// All three backgrounds are found by name in Init, so the scene must contain objects called Bg1,
/// Bg2 and Bg3.
/// </summary>
public class BgManager : BaseManager {

	//背景图片
	GameObject bg1;
	GameObject bg2;
	GameObject bg3;
	/// <summary>
	/// The two backgrounds sit 2*heigth apart, so each one cycles over 4*heigth.
	/// </summary>
	float heigth;

	//存储障碍物
	List<GameObject> listBg1Child=new List<GameObject>();
	/// <summary>
	/// Each list holds the obstacles parented to one background. The show methods pick by thirds of
	/// list order, so with 9 entries the slot ranges are indices 0–2, 3–5 and 6–8.
	/// </summary>
	List<GameObject> listBg2Child=new List<GameObject>();
	//移动速度
	float updateSpeed=7f;
	//游戏状态
	GameEnum.GameStage gameStage=GameEnum.GameStage.Stage_one;
	//加速度
	const float updateSpeedAdd=0.5f;

	//第一关初始图片
	Sprite sp1FourTable;
	Sprite sp2FourTable;
	Sprite sp1SixTable;
	Sprite sp2SixTable;
	//背景图片
	Sprite spBg1;
	//背景2初始图片
	Sprite spBg2;

	//正常背景
	Sprite spBgOn;
	//过渡背景
	Sprite spBgNext; 

	//变化使用
	bool isSwitchStage2=false;//另一背景恢复
	/// <summary>
	/// isTouch and isTouch2 mean that background takes the transition sprite on its next wrap.
	/// isTouch3 and isTouch4 then mean it returns to spBg1 on the wrap after that.
	/// </summary>
	bool isTouch=false; //背景1切换
	bool isTouch2=false; //背景2切换
	bool isTouch3=false; //背景1恢复
	bool isTouch4=false; //背景2恢复

	public BgManager(GameManager gameManager):base(gameManager){

	}

	//初始化
	public void Init(){
		//背景图片
		bg1=GameObject.Find ("Bg1");
		bg2=GameObject.Find ("Bg2");
		bg3=GameObject.Find ("Bg3");
		//改变障碍物背景图片
		sp1FourTable=gameManager.GameResources.ChangeSprite (GameResources.FOURTABLEONE);
		sp2FourTable=gameManager.GameResources.ChangeSprite (GameResources.FOURTABLETWO);
		sp1SixTable=gameManager.GameResources.ChangeSprite (GameResources.SIXTABLEONE);
		sp2SixTable=gameManager.GameResources.ChangeSprite (GameResources.SIXTABLETWO);
		//改变背景图
		spBg1=gameManager.GameResources.ChangeSprite (GameResources.BACKGROUND);
		spBgNext=gameManager.GameResources.ChangeSprite (GameResources.TRANSITION);
		// These are the scene's starting sprites, read before anything changes them, so BgPosInit
		// can restore them on restart; Init therefore has to run before BgPosInit.
		spBgOn=bg1.GetComponent<SpriteRenderer>().sprite;
		spBg2=bg2.GetComponent<SpriteRenderer> ().sprite;
		//屏幕高度
		heigth=gameManager.InitScreenSize;
		//图片大小缩放
		gameManager.SizeAdapt ();
		bg1.transform.localScale = gameManager.SpriteScreenScale (bg1);
		bg2.transform.localScale = gameManager.SpriteScreenScale (bg2);
		bg3.transform.localScale = gameManager.SpriteScreenScale (bg3);
		//初始化参数
		BgPosInit ();
	}

	//每一针执行
	public void Update(){
		BgMove ();
	}

	//背景移动
	void BgMove(){
		//背景1
		Vector3 pos=Vector3.down * updateSpeed * Time.deltaTime;
		// Both backgrounds move by the same offset, which keeps their 2*heigth spacing; bg3 is
		// never moved here, only its sprite changes.
		bg1.transform.Translate (pos);
		bg2.transform.Translate (pos);

		//改变背景图
		if (bg1.transform.position.y<=-heigth*2) { //y坐标比屏幕下方低一个身高
			// Every obstacle on this background is hidden first, so only the newly chosen ones are
			// active after the wrap.
			BgObstacleClose (listBg1Child);
			// Stage_two and Stage_three use the three-slot layout, while Stage_one uses the
			// two-slot one.
			if (gameStage == GameEnum.GameStage.Stage_two || gameStage==GameEnum.GameStage.Stage_three) {
				BgObstacleShow (listBg1Child);
			} else {
				BgObstacleShowStage2 (listBg1Child);
			}

			// On the first wrap of a marked bg1, bg1 and bg3 get the transition sprite and
			// obstacles outside the bottom slot get stage-two sprites. Setting isTouch3 makes the
			// next wrap finish the switch.
			if (isTouch) {
				BgChangs (bg1, spBgNext);
				BgChangs (bg3, spBgNext);
				ObstaclePortionChangs (listBg1Child);
				isTouch = false;
				isTouch3 = true;
			} else {
				// The unmarked background switches straight to spBg1 on its first wrap after stage
				// 35, and clears the shared flag.
				if (isSwitchStage2) {
					BgChangs (bg1, spBg1);
					ObstacleChangs (listBg1Child, sp2FourTable, sp2SixTable);
					isSwitchStage2 = false;
				}
				// On the second wrap of a marked bg1, bg1 and bg3 return to spBg1 with stage-two
				// obstacle sprites, which ends the transition.
				if (isTouch3) {
					BgChangs (bg1, spBg1);
					BgChangs (bg3, spBg1);
					ObstacleChangs (listBg1Child, sp2FourTable, sp2SixTable);
					isTouch3 = false;
				}
			}
			// Adding 4*heigth keeps any overshoot. With heigth 5 and y at -10.3, bg1 lands at 9.7,
			// still exactly 2*heigth above bg2 at -0.3.
			bg1.transform.position = new Vector3 (0, bg1.transform.position.y+heigth*2*2, 0); //从新设置位置，一个背景高度和第二个背景一样

		}

		//背景2
		if (bg2.transform.position.y<=-heigth*2) { 

			// This block mirrors the bg1 block, using isTouch2 and isTouch4.
			BgObstacleClose (listBg2Child);
			if (gameStage == GameEnum.GameStage.Stage_two || gameStage==GameEnum.GameStage.Stage_three) {
				BgObstacleShow (listBg2Child);
			} else {
				BgObstacleShowStage2 (listBg2Child);
			}

			if (isTouch2) {
				BgChangs (bg2, spBgNext);
				BgChangs (bg3, spBgNext);
				ObstaclePortionChangs (listBg2Child);
				isTouch2 = false;
				isTouch4 = true;
			} else {
				if (isSwitchStage2) {
					BgChangs (bg2, spBg1);
					ObstacleChangs (listBg2Child, sp2FourTable, sp2SixTable);
					isSwitchStage2 = false;
				}
				if (isTouch4) {
					BgChangs (bg2, spBg1);
					BgChangs (bg3, spBg1);
					ObstacleChangs (listBg2Child, sp2FourTable, sp2SixTable);
					isTouch4 = false;
				}
			}
			bg2.transform.position = new Vector3 (0, bg2.transform.position.y + heigth * 2 * 2, 0); //从新设置位置，一个背景高度和第二个背景一样
		}

	}

	//关卡变化
	public void BgStage(int stage){
		// Only the listed counts do anything; any other value leaves speed and stage unchanged.
		// Each step is scaled like BgPosInit: with InitScreenWidth 2 and heigth 5, updateSpeedAdd
		// adds 0.5/2*5 = 1.25, and the 1f cases add 2.5.
		switch (stage) {
		case 10:
			updateSpeed += updateSpeedAdd/gameManager.InitScreenWidth*heigth; //移动速度更新
			gameManager.GameVoiceoverShow ();
			break;
		case 20:
			updateSpeed += updateSpeedAdd/gameManager.InitScreenWidth*heigth; //移动速度更新
			gameManager.GameVoiceoverShow ();
			break;
		case 30:
			// From the next wrap onward, BgMove uses the three-slot obstacle layout; the speed
			// does not change at 30.
			gameStage = GameEnum.GameStage.Stage_two;
			gameManager.GameVoiceoverShow ();
			break;
		case 35:
			updateSpeed += updateSpeedAdd/gameManager.InitScreenWidth*heigth; //移动速度更新
			// Marks the background farther from the origin for the transition sprite; stage 35
			// leaves out GameVoiceoverShow.
			BgChangesInit ();
			break;
		case 40:
			updateSpeed += updateSpeedAdd/gameManager.InitScreenWidth*heigth; //移动速度更新
			gameManager.GameVoiceoverShow ();
			gameManager.FingerParticleSystemOpen (true);
			break;
		case 45:
			updateSpeed += updateSpeedAdd/gameManager.InitScreenWidth*heigth; //移动速度更新
			break;

		case 65:
			updateSpeed += updateSpeedAdd/gameManager.InitScreenWidth*heigth; //移动速度更新
			gameManager.GameVoiceoverShow ();
			break;

		case 85:
			gameManager.GameVoiceoverShow ();
			break;
		case 100:
			updateSpeed += 1f/gameManager.InitScreenWidth*heigth; //移动速度更新
			gameManager.GameVoiceoverShow ();
			gameManager.FingerParticleSystemOpen (true);
			break;
		case 135:
			gameManager.GameVoiceoverShow ();
			break;

		case 170:
			gameManager.GameVoiceoverShow ();
			break;
		case 200:
			updateSpeed += 1f/gameManager.InitScreenWidth*heigth; //移动速度更新
			gameManager.GameVoiceoverShow ();
			break;
		case 250:
			updateSpeed += 1f/gameManager.InitScreenWidth*heigth; //移动速度更新
			gameManager.GameVoiceoverShow ();
			break;
		case 300:
			updateSpeed += 1f/gameManager.InitScreenWidth*heigth; //移动速度更新
			gameManager.GameVoiceoverShow ();
			break;
		}
	}

	//初始化参数
	public void BgPosInit(){
		// Speed is reset to the raw 7 before the final rescale, so repeated calls from Restart
		// neither compound the scaling nor keep earlier stage increases.
		updateSpeed = 7f;
		gameStage = GameEnum.GameStage.Stage_one;
		// bg2 starts one background spacing (2*heigth) above bg1.
		bg1.transform.position = new Vector3 (0, gameManager.ScreenAdapt (-3f), 0);
		bg2.transform.position = new Vector3 (0, bg1.transform.position.y+heigth*2, 0);
		bg1.GetComponent<SpriteRenderer> ().sprite = spBgOn;
		bg2.GetComponent<SpriteRenderer> ().sprite = spBg2;
		// bg3 takes bg2's starting sprite, not bg1's.
		bg3.GetComponent<SpriteRenderer> ().sprite = spBg2;
		// Both obstacle lists go back to sp1FourTable and sp1SixTable.
		ObstacleChangs (listBg1Child, sp1FourTable, sp1SixTable);
		ObstacleChangs (listBg2Child, sp1FourTable, sp1SixTable);
		// Clearing all five flags cancels any transition still pending from stage 35.
		isTouch = false;
		isTouch2 = false;
		isSwitchStage2 = false;
		isTouch3 = false;
		isTouch4 = false;
		// Example: with InitScreenWidth 2 and heigth 5, 7 becomes 7/2*5 = 17.5 units per second.
		updateSpeed = updateSpeed/gameManager.InitScreenWidth *heigth;
	}

	//障碍物添加1
	public void Obstacle1Add(GameObject obj){
		// Parenting makes the obstacle scroll and wrap with bg1, and the localPosition set by the
		// show methods is relative to bg1.
		obj.transform.parent = bg1.transform;
		listBg1Child.Add (obj);
	}

	//障碍物添加2
	public void Obstacle2Add(GameObject obj){
		obj.transform.parent = bg2.transform;
		listBg2Child.Add (obj);
	}

	//改变背景图
	void BgChangesInit(){
		// This marks the background farther from the world origin: with bg1 at -6 and bg2 at 4,
		// |-6| > |4| sets isTouch. On a tie the lower one is marked, since pos1Y > pos2Y marks
		// bg2. For finite positions exactly one flag is set, and isSwitchStage2 then covers the
		// other background.
		float pos1Y=bg1.transform.position.y;
		float pos2Y=bg2.transform.position.y;
		//里面小了执行
		if (Mathf.Abs (pos1Y) > Mathf.Abs (pos2Y)) {
			isTouch=true;	
		} else if (Mathf.Abs (pos1Y) < Mathf.Abs (pos2Y)){
			isTouch2=true;
		} else if(Mathf.Abs (pos1Y) == Mathf.Abs (pos2Y)){
			if (pos1Y > pos2Y) {
				isTouch2=true;
			} else {
				isTouch=true;
			}
		}

		if (isTouch || isTouch2) {
			isSwitchStage2 = true;
		}
	}

	//背景改变
	void BgChangs(GameObject obj,Sprite sprite){
		obj.GetComponent<SpriteRenderer> ().sprite = sprite;
	}


	//部分障碍物应该变化背景
	void ObstaclePortionChangs(List<GameObject> listObjects){
		for (int i = 0; i < listObjects.Count; i++) {
			GameObject gameObject = listObjects [i];
			// Obstacles at local y -5.54, the bottom slot of BgObstacleShow, are skipped and keep
			// their current sprites; the float comparison matches only that exact stored value.
			if (gameObject.transform.localPosition.y != -5.54f) {
				// Names are matched against Unity's "(Clone)" naming of instantiated prefabs, and
				// any other name is left unchanged. Children 0 and 1 are the two sprite parts.
				switch (gameObject.name) {
				case "Obstacle_1(Clone)":
					gameObject.transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = sp2SixTable;
					gameObject.transform.GetChild (1).GetComponent<SpriteRenderer> ().sprite = sp2FourTable;
					break;
				case "Obstacle_2(Clone)":
					gameObject.transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = sp2FourTable;
					gameObject.transform.GetChild (1).GetComponent<SpriteRenderer> ().sprite = sp2FourTable;
					break;
				case "Obstacle_3(Clone)":
					gameObject.transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = sp2FourTable;
					gameObject.transform.GetChild (1).GetComponent<SpriteRenderer> ().sprite = sp2FourTable;
					break;
				case "Obstacle_4(Clone)":
					gameObject.transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = sp2SixTable;
					gameObject.transform.GetChild (1).GetComponent<SpriteRenderer> ().sprite = sp2SixTable;
					break;
				}
			}
		}
	}

	//障碍物改变
	void ObstacleChangs(List<GameObject> listObjects,Sprite sp1,Sprite sp2){
		for (int i = 0; i < listObjects.Count; i++) {
			GameObject gameObject = listObjects [i];
			// As called, sp1 is a FourTable sprite and sp2 a SixTable sprite. Obstacle_1 gets sp2
			// on child 0 and sp1 on child 1, Obstacle_2 and Obstacle_3 get sp1 on both, and
			// Obstacle_4 gets sp2 on both.
			switch (gameObject.name) {
			case "Obstacle_1(Clone)":
				gameObject.transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = sp2;
				gameObject.transform.GetChild (1).GetComponent<SpriteRenderer> ().sprite = sp1;
				break;
			case "Obstacle_2(Clone)":
				gameObject.transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = sp1;
				gameObject.transform.GetChild (1).GetComponent<SpriteRenderer> ().sprite = sp1;
				break;
			case "Obstacle_3(Clone)":
				gameObject.transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = sp1;
				gameObject.transform.GetChild (1).GetComponent<SpriteRenderer> ().sprite = sp1;
				break;
			case "Obstacle_4(Clone)":
				gameObject.transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = sp2;
				gameObject.transform.GetChild (1).GetComponent<SpriteRenderer> ().sprite = sp2;
				break;
			}
		}
	}

	//第二关显示
	void BgObstacleShowStage2(List<GameObject> listObjects){
		// One obstacle from the first third goes to local y -4.63 and one from the second third to
		// 4.63. Integer Random.Range excludes its upper bound, so with 9 obstacles the indices
		// come from 0–2 and 3–5, and the last third is unused. With fewer than three obstacles
		// both ranges collapse to index 0, and an empty list throws.
		int index=Random.Range(0,listObjects.Count/3);
		listObjects [index].transform.localPosition = new Vector3 (0, -4.63f,0);
		ObstacleRotation (listObjects [index]);
		index = Random.Range (listObjects.Count / 3, listObjects.Count / 3 * 2);
		listObjects [index].transform.localPosition = new Vector3 (0, 4.63f,0);
		ObstacleRotation (listObjects [index]);
	}

	//障碍物显示
	void BgObstacleShow(List<GameObject> listObjects){
		// There is one slot per third, at local y -5.54, 0.81 and 7.13. With 10 obstacles Count/3
		// is 3, so the indices come from 0–2, 3–5 and 6–9. The ranges do not overlap, so when
		// Count is at least 3 no obstacle fills two slots.
		int index=Random.Range(0,listObjects.Count/3);
		listObjects [index].transform.localPosition = new Vector3 (0, -5.54f,0);
		ObstacleRotation (listObjects [index]);
		index = Random.Range (listObjects.Count / 3, listObjects.Count / 3 * 2);
		listObjects [index].transform.localPosition = new Vector3 (0, 0.81f,0);
		ObstacleRotation (listObjects [index]);
		index = Random.Range (listObjects.Count / 3*2, listObjects.Count);
		listObjects [index].transform.localPosition = new Vector3 (0, 7.13f,0);
		ObstacleRotation (listObjects [index]);
	}

	//障碍物旋转
	void ObstacleRotation(GameObject gameObject){
		// Obstacle_2 keeps its rotation. For the others, every child except the last gets a random
		// whole-degree z angle from 0 to 179, and the object is activated in every case.
		if (gameObject.name != "Obstacle_2(Clone)") {
			for (int i = 0; i < gameObject.transform.childCount-1; i++) {
				gameObject.transform.GetChild (i).localEulerAngles = new Vector3 (0,
					0, Random.Range (0, 180));
			}
		}
		gameObject.SetActive (true);
	}
	//障碍物隐藏
	void BgObstacleClose(List<GameObject> listObjects){
		// This deactivates every obstacle in the list; only later show calls reactivate the chosen
		// ones.
		for (int i = 0; i < listObjects.Count; i++) {
			if (listObjects [i].activeSelf) {
				listObjects [i].SetActive (false);
			}
		}
	}

	public void Restart(){
		// BgPosInit resets positions and sprites first, and then every obstacle is hidden, so none
		// shows until a background wraps.
		BgPosInit ();
		BgObstacleClose (listBg1Child);
		BgObstacleClose (listBg2Child);
	}
}
