/*
 * Marks an object as a drop target for dragged items, holding the zone kind and the item target
 * types it accepts.
 */
using UnityEngine;

public class DropZone : MonoBehaviour {
	public DropZoneType dropZoneType;
	public AnimalTargetType[] allowedTypes;
}
