/*
 * Animal kinds; the trailing COUNT equals 16 and sizes per-type arrays.
 */
using UnityEngine;

public enum AnimalType{
	Hamster,
	GuineaPig,
	Bunny,
	Cat,
	Dog,
	Fawn,
	All,
	None,
	Foal,
	Reptile,
	Bird,
	Turtle,
	Pig,
	Squirrel,
	Sheep,
	Goat,
	COUNT
}
