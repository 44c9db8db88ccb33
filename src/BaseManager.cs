/*
 * Base for managers; it keeps the GameManager passed to its constructor for subclasses to use.
 */
using UnityEngine;

public partial class BaseManager {

	protected GameManager gameManager;

	public BaseManager(GameManager gameManager){
		this.gameManager = gameManager;
	}
}
