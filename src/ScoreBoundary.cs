/*
 * Adds one point through GameManager each time any 2D collider enters this trigger.
 */
using UnityEngine;

public class ScoreBoundary : MonoBehaviour
{
    // 得分边界:
	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    private void OnTriggerEnter2D(Collider2D other)
    {
        GameManager.Instance.AddScore();
    }
}
