/*
 * Shows one on-screen message whose size and text are set before Start. It counts down its
 * lifetime only while the overlay is closed. When destroyed, it removes its entry from
 * UserInterface's notification list and shows the first remaining entry, so queued notifications
 * appear one after another.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

public class Notification : MonoBehaviour
{
	public UI.Notification notification;

	public SpriteRenderer spriteRenderer;
	public SpriteRenderer spriteRendererShadow;

	[HideInInspector]
	public Vector2 notificationSize;

	public TextMesh textMessage;
	public TextMesh textMessageShadow;

	[HideInInspector]
	public string notificationMessage;

	[HideInInspector]
	public float timeToDestroy = 0;

	private Animator _animator;

	private void Awake ()
	{
		DontDestroyOnLoad(gameObject);
	}

	private void Start ()
	{
		_animator = GetComponent<Animator>();

		if (spriteRenderer != null)
		{
			spriteRenderer.size = notificationSize;

			if (spriteRendererShadow != null)
			{
				spriteRendererShadow.size = spriteRenderer.size;
			}
		}

		if (textMessage != null)
		{
			textMessage.text = notificationMessage;

			if (textMessageShadow != null)
			{
				textMessageShadow.text = textMessage.text;
			}
		}
	}

	private void Update ()
	{
		// The countdown pauses while SteamOverlay reports the overlay as open, so time spent in
		// the overlay does not count.
		if (SteamOverlay.overlayActive == false && timeToDestroy > 0)
		{
			timeToDestroy -= Time.deltaTime;

			if (timeToDestroy <= 0)
			{
				if (_animator != null)
				{
					// With an Animator the object is not destroyed here; what happens next depends
					// on what the Hide trigger leads to.
					_animator.SetTrigger("Hide");
				}
				else
				{
					Destroy();
				}
			}
		}
	}

	private void Destroy ()
	{
		Destroy(gameObject);
	}

	private void OnDestroy ()
	{
		// Remove this notification from the list and show the next one
		if (UserInterface.instance != null)
		{
			if (notification != null && UserInterface.instance.notificationList.Contains(notification))
			{
				UserInterface.instance.notificationList.Remove(notification);
			}

			if (UserInterface.instance.notificationList.Count > 0)
			{
				// Show next notification
				UserInterface.instance.ShowNotification(UserInterface.instance.notificationList[0]);
			}
		}
	}
}
