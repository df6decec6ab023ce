/*
 * Each frame, while the Start canvas is active and play hasn't begun, a fresh first touch calls
 * StartGame on this object's GameManager unless it lands on a selected UI object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UITouch : MonoBehaviour {
	private GameManager manager;
	private void Start()
	{
		manager = transform.GetComponent<GameManager>();
	}
	private void Update()
	{

		if (GameManager.activeCanvas == ActiveCanvas.Start && !GameManager.isStarted)
		{
			if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
			{
				if (!IsPointerOverGameObject(Input.GetTouch(0).fingerId))
				{
					manager.StartGame();
				}
			}
		}
	}
	
	private bool IsPointerOverGameObject(int fingerId)
	{
		EventSystem eventSystem = EventSystem.current;
		// Both must hold, so a touch over UI with nothing selected still starts the game.
		return (eventSystem.IsPointerOverGameObject(fingerId)
			&& eventSystem.currentSelectedGameObject != null);
	}
}
