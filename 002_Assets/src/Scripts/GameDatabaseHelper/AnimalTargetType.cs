/*
 * Kinds of spots an animal can be sent to, such as Pose or StrokeBrush.
 */
using UnityEngine;

public enum AnimalTargetType{
	Door,
	Outdoor,
	Pose,
	Food,
	Sleep,
	Play,
	Drink,
	Clean,
	Dirt,
	SpecialFood,
	StrokeBrush,
	Touched
}
