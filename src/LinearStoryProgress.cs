/*
 * Story milestone values, numbered 0 for None through 6 in declared order.
 */
using UnityEngine;

public enum LinearStoryProgress
{
	None,
	TutorialComplete,
	IntroVOComplete,
	BedScareStart,
	EnteredBathroom,
	PostBathroomScare,
	SecondInterrogationComplete,
}
