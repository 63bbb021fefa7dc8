/*
 * Serializable snapshot of one animal for saving: identity, daily flags, Properties, and the fill
 * level of each target in its box. LoadFromAnimal captures an existing animal.
 * CreateAnimalFromSaveData asks the factory for a new animal of the same prefab and writes the
 * saved values over the fresh ones.
 */
using UnityEngine;

[System.Serializable]
public class AnimalSaveData {

    public int prefabId;
    public int id;
    public bool isNewGuest;
    public bool checkedToday;
    public bool gotSpecialFoodToday;
    public bool hasPlayedToday;
   
   
    public Properties properties;
    public int[] fill;
    

    public void LoadFromAnimal(Animal animal) {

        AnimalProperties props = animal.props;

        prefabId = props.prefabId;
        id = props.id;
        isNewGuest = props.isNewGuest;
        checkedToday = props.checkedToday;
        gotSpecialFoodToday = props.gotSpecialFoodToday;
        hasPlayedToday = props.hasPlayedToday;
        properties = props.properties;

        AnimalBox box = animal.GetBox();
        System.Collections.Generic.List<AnimalTarget> list = box.GetTargets();
        // fill is indexed by target id, not list position. An id of list.Count or more is logged
        // and not stored.
        fill = new int[list.Count];

        for (int i=0;i<list.Count;i++) {
            int targetId = list[i].id;
            if(targetId >= list.Count) {
                Debug.LogError("targetId >= targets.Count");
            } else {
                fill[targetId] = list[i].fill;
            }

        }
    }

    public void CreateAnimalFromSaveData() {
        AnimalFactory animalFactory = Game.GetAnimalFactory();
        Animal animal;      

        // The factory assigns a box and a fresh id. The saved id is written over it below, so this
        // runs first.
        animal = animalFactory.CreateAnimal(prefabId);
        if(animal == null) {
            Debug.LogError("could not create animal for prefabId: " + prefabId);
            return;
        }

        animal.props.prefabId = prefabId;
        animal.props.id = id;
        animal.props.isNewGuest = isNewGuest;
        animal.props.checkedToday = checkedToday;
        animal.props.gotSpecialFoodToday = gotSpecialFoodToday;
        animal.props.hasPlayedToday = hasPlayedToday;
        animal.props.properties = properties;

        System.Collections.Generic.List<AnimalTarget> targets = animal.GetBox().GetTargets();
      
        for (int i=0;i<targets.Count;i++) {
            AnimalTarget target = targets[i];
            // Targets with ids beyond the saved array start empty, so saves with fewer targets
            // still load.
            if(target.id < fill.Length) {
                target.fill = fill[target.id];
            } else {
                Debug.Log("savegame migration: new animal target starting with fill=0: "+target);
                target.fill = 0;
            }
            // Updates the visual state to the restored fill.
            target.PlayFillAni();
            
        }
    }
}
