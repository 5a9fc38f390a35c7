/*
 * Holds references to one event's screen widgets: title, agent, image, countdown, rewards,
 * restriction and four buttons.
 */
using UnityEngine;

public class EventDetail : MonoBehaviour
{
	public UILabel Title;
	public UILabel AgentLabel;
	public UITextureDynamic EventImage;
	public UILabel EventCountDown;

	public GameObject[] Rewards;

	public UILabel Restriction;
	public UITextureDynamic RestrictionIcon;

	public Action EnterButton;
	public Action DenyButton;
	public Action NextButton;
	public Action PreviousButton;
}
