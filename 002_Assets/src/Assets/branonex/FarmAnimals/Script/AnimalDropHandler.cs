/*
 * Routes items dropped on an animal and taps on it, redirecting the animal's follower to a
 * different target in its box. Ordinary items go to the box, and special food and touches move the
 * animal. Awake must run before any handler because every path reads the cached Animal.
 */
using UnityEngine;

public class AnimalDropHandler : MonoBehaviour, IFocusHandler {

    private Animal animal;

    public void Awake() {
        animal = GetComponent<Animal>();
    }
    /// <summary>
    /// Sets the item back to inventory state before any check, so a rejected drop still returns the
    /// item. Only SpecialFood items are handled here. Special food must match the animal type, and
    /// the animal must already stand at its Pose or SpecialFood target.
    /// </summary>
    public void OnItemDropped(Item _item) {

        _item.SetItemState(ItemState.InventoryItem);


        if(_item.template.targetType != AnimalTargetType.SpecialFood) {
            animal.GetBox().OnItemDropped(_item);
            
            return;
        }
        
        if(!_item.IsForAnimalType(animal.props.properties.animalType)) {
            print("item dropped on animal is not for this animal type");
            SoundPlayer.Instance.Play(ESound.Fail);
            return;
        }

        AnimalTarget target = (AnimalTarget) animal.GetFollower().target;
        // A missing target yields the enum default, and targetOK then rejects it through the null
        // check.
        AnimalTargetType type = target != null ? target.type : default(AnimalTargetType);
        bool targetOK = target != null && (type == AnimalTargetType.Pose || type == AnimalTargetType.SpecialFood);

        if(!targetOK || !animal.GetFollower().IsAtTarget()) {
            print("leckerli can only be used when the animal is on the pose target");
            return;
        }

        print("setting leckerli target");
        // The target is switched before UseItem, so the item takes effect with the animal already
        // sent toward the SpecialFood spot.
        PushAnimalToTarget(AnimalTargetType.SpecialFood);
        animal.UseItem(_item);
    }

    private void PushAnimalToTarget(AnimalTargetType _targetType) {
        AnimalBox box = animal.GetBox();
       
        AnimalTarget targetToReach = box.GetTargetByType(_targetType);
        animal.GetFollower().target = targetToReach;

        // skip idle animation for next target , if playing
        animal.GetComponent<AnimationQueue>().SkipAnimation();
    }

    public void OnUserClick() {
        Debug.Log("clicked animal");
        AnimalTarget animalTarget = (AnimalTarget) animal.GetFollower().target;

        if(animalTarget.type != AnimalTargetType.Pose) {
            Debug.LogWarning("touching the animal is only allowed on pose target");
            return;
        }

        // A touch requests focus instead of acting at once; the Touched move happens in
        // OnGetFocus.
        FocusManager.RequestFocus(this, FocusPriority.Track);
    }

    public void OnGetFocus() {

        Debug.Log("animal touched");
        // Focus is released immediately, so it serves only to gate the touch through the
        // FocusManager.
        FocusManager.ReleaseFocus(this);
        PushAnimalToTarget(AnimalTargetType.Touched);
    }
}
