/*
 * Fills the obstacle pool: prefabs under Prefab/Obstacle are loaded once and cached, then handed
 * to GameManager to instantiate inactive.
 */
using UnityEngine;

public class ObstacleManager : BaseManager
{
    public ObstacleManager(GameManager gameManager) : base(gameManager)
    {
        
    }

    private Object[] obstacleArray;     //障碍物预制件

    //障碍物初始化
    public void Init()
    {
        if (obstacleArray == null)
        {
            obstacleArray = Resources.LoadAll("Prefab/Obstacle", typeof(GameObject));
        }   
        //调取相关障碍物生成方法
        for (int j = 0; j < 3; j++)
        {
            for (int i = 0; i < obstacleArray.Length; i++)
            {
                gameManager.InitObstacle(obstacleArray[i] as GameObject, 1);
                gameManager.InitObstacle(obstacleArray[i] as GameObject, 2);
            }
        }
    }
}
