/*
 * Swipe directions, positive or negative along the horizontal and vertical axes.
 */
using UnityEngine;

public enum SwipeType
{
	HorizontalPositive,
	HorizontalNegative,
	VerticalPositive,
	VerticalNegative,
}
